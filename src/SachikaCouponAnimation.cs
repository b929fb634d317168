/*
 * Plays the coupon reward animation. PlayAnimation shows the object, records both rotators'
 * starting speeds and plays a sound. After that, Update raises the first rotator's speed and
 * lowers the second's each frame. OnGotoMain restores the recorded speeds, adds a stage to the
 * stage list and switches to tab 0. OnFinishiAnimation advances the communication dialog and hides
 * the object.
 */
using UnityEngine;

public class SachikaCouponAnimation : MonoBehaviour {
    public Animator animator;
    public AudioClip initClip;

    public RotationObject rotationObject1;
    public RotationObject rotationObject2;
    public float rotationAddSpeed = 2f;
    public float rotationMaxSpeed = 100f;
    private float m_RoationObject1OriginalSpeed = 0f;
    private float m_RoationObject2OriginalSpeed = 0f;
    private bool m_IsLive = false;

    public void PlayAnimation() {
        gameObject.SetActive(true);
        // Speeds are recorded before m_IsLive is set, because Update starts changing them from the
        // next frame and OnGotoMain restores these values.
        m_RoationObject1OriginalSpeed = rotationObject1.rotationSpeed;
        m_RoationObject2OriginalSpeed = rotationObject2.rotationSpeed;
        m_IsLive = true;

        SoundManager.Instance.PlayEffect(initClip);
    }

    void Update() {
        if (m_IsLive) {
            if (rotationObject1.rotationSpeed < rotationMaxSpeed) {
                rotationObject1.rotationSpeed += rotationAddSpeed * Time.deltaTime;
            }

            if (rotationObject2.rotationSpeed < rotationMaxSpeed) {
                // The second rotator's speed is lowered, so it spins up in the opposite direction
                // to the first.
                rotationObject2.rotationSpeed -= rotationAddSpeed * Time.deltaTime;
            }
        }
    }

    public void OnGotoMain() {
        rotationObject1.rotationSpeed = m_RoationObject1OriginalSpeed;
        rotationObject2.rotationSpeed = m_RoationObject2OriginalSpeed;
        m_IsLive = false;

        SceneSingleton<MainMenuManager>.Instance.stageScrollPanel.AddSachikaStage();
        SceneSingleton<MainMenuManager>.Instance.GotoTab(0);
    }

    public void OnFinishiAnimation() {
        SceneSingleton<MainMenuManager>.Instance.communicationPanel.ShowNextDialog();
        gameObject.SetActive(false);
    }
}
