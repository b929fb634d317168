/*
 * Drives the harpoon in the Zellyma fight. StartFire plays the launch animation, resets the light
 * and plays launch clip 0. When the attached trigger reports contact, the boss gets the knock-down
 * check, then harpoon damage, and impact clip 1 plays.
 */
using UnityEngine;

public class ZellymaHarpoonController : MonoBehaviour
{
    public Zellyma zellyma;
    public Animator animator;
    public AttachToObjectTrigger attachToObjectTrigger;
    public HarpoonLightController lightController;
    public int damage = 500;

	void Start ()
    {
        // The contact callback is registered once at Start.
        attachToObjectTrigger.Init(OnGigTriggerEnter);
	}

    void OnGigTriggerEnter()
    {
        zellyma.HitToHarpoon();
        zellyma.OnHitByHarpoon(new HitInfo(damage, transform.position, Vector3.up, 2f));
        zellyma.soundPlayer.OnPlayHarpoonSound(1);
    }

    public void StartFire()
    {
        animator.SetTrigger(MetaData.k_Hash_Active);
        lightController.HarpoonFired();
        zellyma.soundPlayer.OnPlayHarpoonSound(0);
    }
}
