/*
 * Shows a shrinking timer bar that follows the player for the length of a poison effect. When time
 * runs out, it hides itself and calls OffPosition on the player. DecreaseDurationTime shortens the
 * remaining time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PoisonTimerManager : MonoBehaviour
{
	public Image bar;

	private GameObject m_PlayerObject;

	private float m_PoisonDurationTime;

	private float m_PositionRemainTime;

	/// <summary>
	/// The player object is looked up once and then cached.
	/// </summary>
	private void Init()
	{
		if (!(m_PlayerObject != null))
		{
			m_PlayerObject = SceneSingleton<StageManager>.Instance.playerObject;
		}
	}

	public void StartPoison(float poisonDuration)
	{
		Init();
		m_PoisonDurationTime = poisonDuration;
		m_PositionRemainTime = poisonDuration;
		SetTimerValue(1f);
		base.gameObject.SetActive(true);
	}

	public void DecreaseDurationTime(float decreaseTime)
	{
		m_PositionRemainTime -= decreaseTime;
	}

	private void SetTimerValue(float percent)
	{
		bar.fillAmount = percent;
	}

	public void Deactive()
	{
		base.gameObject.SetActive(false);
	}

	private void LateUpdate()
	{
		if (m_PlayerObject)
        {
            base.transform.position = m_PlayerObject.transform.position;
        }
        // The bar shows the remaining fraction, for example 2 of 5 seconds gives 0.4. The
        // countdown runs after this check, so deactivation happens the frame after time runs out.
        if (m_PositionRemainTime <= 0f)
        {
            Deactive();
            m_PlayerObject.GetComponent<Player>().OffPosition();
        }
        else
        {
            SetTimerValue(m_PositionRemainTime / m_PoisonDurationTime);
        }
        m_PositionRemainTime -= Time.deltaTime;
    }
}
