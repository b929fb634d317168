/*
 * While a Player-tagged collider stays in this trigger, each physics step passes recoverSpeed
 * times the time scale and the fixed timestep to that Player's PoisonRecover.
 */
using UnityEngine;

public class AirCleaningUnit : MonoBehaviour
{
    public float recoverSpeed = 10f;

    public void OnTriggerStay2D(Collider2D other)
    {
        if (!other.CompareTag("Player") || !other.isActiveAndEnabled)
        {
            return;
        }
        Player componentInParent = other.GetComponentInParent<Player>();
        if (!(componentInParent == null))
        {
            componentInParent.PoisonRecover(recoverSpeed * Time.timeScale * Time.fixedDeltaTime);
        }
    }
}
