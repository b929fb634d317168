/*
 * Drives the hands animator. Fire and StartHit both trigger Active, and m_IsSuccess records which
 * one it was. OnFinishFire plays the explosion after a failure and returns to Idle after a
 * success. OnFinishHit returns to Idle and lets the stage restart the level.
 */
using UnityEngine;

public class SetTheBombHands : MonoBehaviour
{
    public SetTheBomb main;

    Animator m_Animator;

    bool m_IsSuccess;

    void Awake()
    {
        m_Animator = gameObject.GetComponent<Animator>();
    }
    public void StartNextLevel()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    public void StartHit()
    {
        m_IsSuccess = false;

        m_Animator.SetTrigger(MetaData.k_Hash_Active);
    }

    public void Fire()
    {
        m_IsSuccess = true;

        m_Animator.SetTrigger(MetaData.k_Hash_Active);
    }

    public void OnFinishFire()
    {
        // After a failure, Idle is left to OnFinishHit.
        if (!m_IsSuccess)
        {
            SoundManager.Instance.PlayEffect(main.bombExplosionClip);
            return;
        }

        m_Animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    public void OnFinishHit()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Idle);
        main.OnFinishHit();
    }
}
