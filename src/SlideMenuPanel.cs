/*
 * Toggles a slide menu with Open and Close animator triggers on the panel and on an indicator,
 * playing a sound for each. m_CanTouch blocks further toggles until OnFinishOpen or OnFinishClose
 * is called, which also records whether the menu is open.
 */
using UnityEngine;

public class SlideMenuPanel : MonoBehaviour
{
    public AudioClip openClip;
    public AudioClip closeClip;

    public Animator slideToggleIndicatorAnimator; 

    private Animator m_Animator;
    private bool m_IsOpened;
    private bool m_CanTouch;
    
    private void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_IsOpened = false;
        m_CanTouch = true;
    }

    public void Toggle()
    {
        if (!m_CanTouch)
        {
            return;
        }
        
        if (m_IsOpened)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    private void Open()
    {
        if (m_IsOpened)
        {
            return;
        }

        m_CanTouch = false;

        // The pending Close trigger is cleared first so that a queued close cannot fire right
        // after opening.
        m_Animator.ResetTrigger(MetaData.k_Hash_Close);
        m_Animator.SetTrigger(MetaData.k_Hash_Open);

        slideToggleIndicatorAnimator.ResetTrigger(MetaData.k_Hash_Close);
        slideToggleIndicatorAnimator.SetTrigger(MetaData.k_Hash_Open);

        SoundManager.Instance.PlayEffect(openClip);
    }

    private void Close()
    {
        if (!m_IsOpened)
        {
            return;
        }

        m_CanTouch = false;

        m_Animator.SetTrigger(MetaData.k_Hash_Close);
        slideToggleIndicatorAnimator.SetTrigger(MetaData.k_Hash_Close);

        SoundManager.Instance.PlayEffect(closeClip);
    }

    public void OnFinishClose()
    {
        m_CanTouch = true;
        m_IsOpened = false;
    }

    public void OnFinishOpen()
    {
        m_CanTouch = true;
        m_IsOpened = true;
    }

    private void Update()
    {
        // Any left-button release calls Close. Close does nothing until OnFinishOpen has marked
        // the menu open, including while it is still opening.
        if (Input.GetMouseButtonUp(0))
        {
            Close();
        }
    }
}
