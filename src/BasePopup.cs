/*
 * Base for popups with optional confirm and cancel buttons. Awake wires the buttons to
 * OnConfirmEvent and OnCancelEvent; Init stores the callbacks, fires the Idle trigger and, when
 * the cancel button is showing, registers OnCancelEvent with ApplicationManager so Escape closes
 * the popup. Either button removes that registration, and OnDeactive hides the popup and asks the
 * parent PopupController for the next one.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasePopup : MonoBehaviour
{
    public delegate void OnConfirmCallbackEvent();
    public delegate void OnCancelCallbackEvent();

    public AudioClip initClip;
    public AudioClip closeClip;

    public Button confirmButton;
    public Button cancelButton;

    protected OnConfirmCallbackEvent m_ConfirmCallbackFunciton;
    protected OnCancelCallbackEvent m_CancelCallbackFunction;
    protected Animator m_Animator;


    protected virtual void Awake()
    {
        m_Animator = GetComponent<Animator>();

        if (confirmButton)
        {
			confirmButton.onClick.AddListener(() => { this.OnConfirmEvent(); });
        }

        if (cancelButton)
        {
			cancelButton.onClick.AddListener(() => { this.OnCancelEvent(); });
        }
    }

	public virtual void Init( OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values )
    {
        m_Animator.SetTrigger( MetaData.k_Hash_Idle );
        m_ConfirmCallbackFunciton = confirmCallbackFunction;
		m_CancelCallbackFunction = cancelCallbackFunction;

		if(cancelButton != null && cancelButton.gameObject.activeSelf)
		{
			// Each use of the OnCancelEvent method group makes a new delegate, but delegate
			// equality matches the same method on this object, so CancelBackKeyEvent later finds
			// this entry.
			ApplicationManager.Instance.SetBackKeyEvent( OnCancelEvent );
		}

        SoundManager.Instance.PlaySteadyEffect( initClip );
    }

    public virtual void OnCancelEvent()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Active);
        if (m_CancelCallbackFunction != null)
        {
            m_CancelCallbackFunction();
        }

		if(cancelButton != null && cancelButton.gameObject.activeSelf)
		{
			ApplicationManager.Instance.CancelBackKeyEvent( OnCancelEvent );
		}

        SoundManager.Instance.PlayEffect( closeClip );
    }

    public virtual void OnConfirmEvent()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Active);
        if (m_ConfirmCallbackFunciton != null)
        {
            m_ConfirmCallbackFunciton();
        }

		if(cancelButton != null && cancelButton.gameObject.activeSelf)
		{
			ApplicationManager.Instance.CancelBackKeyEvent( OnCancelEvent );
		}

        SoundManager.Instance.PlayEffect( closeClip );
    }

	public virtual void OnDeactive()
	{
		gameObject.SetActive( false );
		// Needs a PopupController on this object or a parent.
		transform.GetComponentInParent<PopupController>().CheckNextPopup();
	}
}
