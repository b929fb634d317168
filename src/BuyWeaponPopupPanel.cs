/*
 * Fills a gauge over closeTime seconds while a looping effect sound plays, then stops the sounds
 * and confirms itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyWeaponPopupPanel : BasePopup
{
	public AudioClip loopClip;

	public Text descriptionText;
	public RectTransform gageRectTransform;

	public float closeTime = 3.0f;

	private float m_MaxGageWidth;
	private float m_Timer;
	private bool m_IsComplete;

	protected override void Awake()
	{
		base.Awake();
		// The full gauge width is read once from the width set in the layout; Update scales from
		// it.
		m_MaxGageWidth = gageRectTransform.sizeDelta.x;
	}

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

		descriptionText.text = GameData.Instance.text["MainUI_WeaponDeveloping"];
		m_Timer = 0.0f;
		// These are reset so the popup can be shown again and restart from an empty gauge.
		m_IsComplete = false;
		SoundManager.Instance.PlayEffect3Loop(loopClip);
	}

    private void Update()
    {
        if (m_IsComplete)
		{
			return;
		}

		m_Timer += Time.deltaTime;

		// Width grows linearly with time. For example, with closeTime 3 and a full width of 300,
		// the gauge is 150 wide after 1.5 seconds.
		if (m_Timer >= closeTime)
		{
			// Setting the flag first keeps later Update calls from confirming again.
			m_IsComplete = true;
			SoundManager.Instance.StopEffect3Loop();
			SoundManager.Instance.StopEffect3();
			OnConfirmEvent();
		}
		else
		{
			gageRectTransform.sizeDelta = new Vector2(m_Timer * m_MaxGageWidth / closeTime, gageRectTransform.sizeDelta.y);
		}
    }
}
