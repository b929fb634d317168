/*
 * Draws an enemy health bar that is split into stacked lines, each worth an equal share of max HP.
 * It has an upper fill for the current line, a lower fill tinted as the next line down, a trailing
 * bar that drains after a hit, and a hit marker that shakes on heavy damage. Init sets the totals
 * and empties the display, SetFillMax then animates the fill up from zero in Update, and
 * DecreaseHp updates the values and redraws at once. Update advances the trailing bar and the
 * shake only while no fill animation is running.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour
{
	/// <summary>
	/// HP per second that the trailing bar loses while it sits above the current line value.
	/// </summary>
	private const float k_FollowRate = 1500f;

	/// <summary>
	/// Fraction of max HP added per second during the fill animation, so an empty bar fills in two
	/// seconds.
	/// </summary>
	private const float k_FillMaxRate = 0.5f;

	/// <summary>
	/// A single DecreaseHp call must remove at least this much HP to start a shake.
	/// </summary>
	private const float k_MinDamageForShake = 500f;

	private const float k_IntensityRateWithHpHeight = 1.5f;

	private const float k_ShakeTime = 0.2f;

	private const float k_ShakeInterval = 0.017f;

	private const float k_MinHitWidth = 30f;

	/// <summary>
	/// Max HP thresholds for the line count: below 10000 gives one line, below 20000 two, below
	/// 30000 three, otherwise four.
	/// </summary>
	private const float k_Line1MaxHp = 10000f;

	private const float k_Line2MaxHp = 20000f;

	private const float k_Line3MaxHp = 30000f;

	public Color[] lineColorArray;

    public RectTransform upperHpRectTransform;

    public RectTransform lowerHpRectTransform;

    public RectTransform followingHpRectTransform;

    public RectTransform hitRectTransform;

	public GameObject damgedBlinkObject;

	public Text enemyNameText;

	private CanvasGroup m_CanvasGroup;

	private float m_MaxHp = 100f;

	private float m_Hp = 100f;

	/// <summary>
	/// HP the fill animation has reached; it equals m_Hp after damage and picks the line colors.
	/// </summary>
	private float m_DisplayHp;

	private float m_FollowingHp;

	private bool m_IsFillMax;

	private float m_MaxHpWidth;

	private float m_MaxHitWidth;

	private Image m_HitImage;

	private Image m_UpperImage;

	private Image m_LowerImage;

	/// <summary>
	/// HP within the current line, from 0 to m_PartMaxHp, which sets the upper fill and hit marker
	/// widths.
	/// </summary>
	private float m_PartHp;

	private float m_PartMaxHp;

	private Color m_OriginalEnemyNameColor;

	private float m_ShakeIntensity;

	private float m_ShakeCurrentIntensity;

	private float m_ShakeTimer;

	private float m_ShakeIntervalTimer;

	private Vector3 m_OriginalHpLocalPosition;

	private Vector3 m_OriginalHitLocalPosition;

	private void Awake()
	{
		m_CanvasGroup = base.GetComponent<CanvasGroup>();
		// Full widths are read from the laid-out sizes when Awake runs, so the bars must be
		// full-size at that point; no shown code updates them afterwards.
		m_MaxHpWidth = upperHpRectTransform.rect.size.x;
		m_MaxHitWidth = hitRectTransform.rect.size.x;
		m_HitImage = hitRectTransform.GetComponent<Image>();
		m_UpperImage = upperHpRectTransform.GetComponent<Image>();
		m_LowerImage = lowerHpRectTransform.GetComponent<Image>();
		m_OriginalHpLocalPosition = upperHpRectTransform.localPosition;
		m_OriginalHitLocalPosition = hitRectTransform.localPosition;
		m_OriginalEnemyNameColor = enemyNameText.color;
	}

	/// <summary>
	/// The display starts empty so that a following SetFillMax call can animate it up to full; a
	/// false hideEnemyName leaves the name's visibility as it was.
	/// </summary>
	public void Init(int maxHp, bool hideEnemyName)
	{
		m_MaxHp = maxHp;
		m_Hp = m_MaxHp;
		m_DisplayHp = 0f;
		m_FollowingHp = 0f;
		m_PartHp = 0f;
		SetPartMaxHp();
		m_IsFillMax = false;
		SetHpBar();
		SetFollowingHpBar();
		StopShake();
		damgedBlinkObject.SetActive(false);
		if (hideEnemyName)
		{
			VisibleEnemyName(false);
		}
	}

	private void SetPartMaxHp()
	{
		int partCount = 0;
		if (m_MaxHp < k_Line1MaxHp)
		{
			partCount = 1;
		}
		else if (m_MaxHp < k_Line2MaxHp)
		{
			partCount = 2;
		}
		else if (m_MaxHp < k_Line3MaxHp)
		{
			partCount = 3;
		}
		else
		{
			partCount = 4;
		}
		// Example: m_MaxHp 15000 falls in the two-line band, giving 7500 HP per line.
		m_PartMaxHp = m_MaxHp / partCount;
	}

	public void ResetDisplayHp()
	{
		lowerHpRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
		upperHpRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
		hitRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, k_MinHitWidth);
		followingHpRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
	}

	public void DecreaseHp(float value)
	{
		m_Hp -= value;
		// HP is clamped at zero. The low-HP blink turns on once HP is at or below half a line, and
		// this method turns it off only when damage overshoots zero.
		if (m_Hp < 0f)
		{
			m_Hp = 0f;
			damgedBlinkObject.SetActive(false);
		}
		else if (m_Hp <= m_PartMaxHp * 0.5f)
		{
			damgedBlinkObject.SetActive(true);
		}
		m_DisplayHp = m_Hp;
		m_PartHp = m_Hp;
		// Reduces HP to the amount inside the topmost non-empty line. Example: with 7500 per line,
		// 12000 HP leaves 4500 in the upper line, and SetHpBar picks line index 2.
		if (m_Hp > m_PartMaxHp)
		{
			m_PartHp -= Mathf.FloorToInt(m_Hp / m_PartMaxHp) * m_PartMaxHp;
		}
		m_IsFillMax = false;
		SetHpBar();
		// Shake strength scales with the bar height: a bar 20 units tall shakes up to 30 units.
		if (k_MinDamageForShake <= value)
		{
			Shake(upperHpRectTransform.rect.size.y * k_IntensityRateWithHpHeight);
		}
	}

	public void SetHpBar()
	{
		if ((m_MaxHp > 0f) && (m_PartMaxHp > 0f))
		{
			// Line index is the number of parts still holding HP, at least 1. lineColorArray needs
			// one more entry than the largest part count, because index lineIndex - 1 colors the lower
			// line.
			int lineIndex = Mathf.Max(1, Mathf.CeilToInt(m_DisplayHp / m_PartMaxHp));
			m_UpperImage.color = lineColorArray[lineIndex];
			m_LowerImage.color = lineColorArray[(lineIndex - 1)];
			lowerHpRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_MaxHpWidth);
			// Both widths scale m_PartHp across 0..m_PartMaxHp, and the hit marker starts from
			// k_MinHitWidth instead of zero.
			upperHpRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Utils.MapInterval(m_PartHp, 0f, m_PartMaxHp, 0f, m_MaxHpWidth));
			hitRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Utils.MapInterval(m_PartHp, 0f, m_PartMaxHp, k_MinHitWidth, m_MaxHitWidth));
		}
	}

	public void SetFollowingHpBar()
	{
		if (m_MaxHp > 0f)
		{
			followingHpRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Utils.MapInterval(m_FollowingHp, 0f, m_PartMaxHp, 0f, m_MaxHpWidth));
		}
	}

	public void SetFillMax()
	{
		m_IsFillMax = true;
	}

	public void SetAlpha(float value)
	{
		m_CanvasGroup.alpha = value;
	}

	public void SetEnemyName(string enemyName)
	{
		enemyNameText.text = enemyName;
	}

	public void VisibleEnemyName(bool value)
	{
		enemyNameText.color = ((!value) ? Color.clear : m_OriginalEnemyNameColor);
	}

	/// <summary>
	/// The hit marker is enabled only while a shake runs; StopShake hides it again.
	/// </summary>
	public void Shake(float intensity)
	{
		m_ShakeIntensity = intensity;
		m_ShakeCurrentIntensity = intensity;
		m_ShakeTimer = k_ShakeTime;
		m_ShakeIntervalTimer = 0f;
		m_HitImage.enabled = true;
	}

	public void StopShake()
	{
		m_ShakeTimer = 0f;
		m_ShakeIntervalTimer = 0f;
		upperHpRectTransform.localPosition = m_OriginalHpLocalPosition;
		hitRectTransform.localPosition = m_OriginalHitLocalPosition;
		m_HitImage.enabled = false;
	}

	private void Update()
	{
		// While the bar is filling, the trailing bar and the shake are not advanced.
		if (m_IsFillMax)
		{
			float fillAmount = Time.deltaTime * m_MaxHp * k_FillMaxRate;
			m_DisplayHp += fillAmount;
			m_PartHp += fillAmount;
			// Each time a line fills, the upper fill restarts from empty for the next line.
			if (m_PartHp >= m_PartMaxHp)
			{
				m_PartHp = 0f;
			}
			// On reaching max HP, the line shows full and the trailing bar matches it, which ends
			// the animation.
			if (m_DisplayHp >= m_MaxHp)
			{
				m_DisplayHp = m_MaxHp;
				m_PartHp = m_PartMaxHp;
                m_FollowingHp = m_PartHp;
				m_IsFillMax = false;
			}
			SetHpBar();
		}
		else
		{
			// After damage, the trailing bar shrinks toward the new line value at a fixed rate.
			// Once it is at or below that value, it takes the value without a redraw.
			if (m_PartHp < m_FollowingHp)
			{
				m_FollowingHp -= Time.deltaTime * k_FollowRate;
				if (m_FollowingHp < 0f)
				{
					m_FollowingHp = 0f;
				}
				SetFollowingHpBar();
			}
			else
			{
				m_FollowingHp = m_PartHp;
			}
			if (m_ShakeTimer > 0f)
			{
				SetShake();
			}
		}
	}

	/// <summary>
	/// Rolls a new random offset every k_ShakeInterval seconds, with strength falling linearly to
	/// zero over k_ShakeTime, for example 30 at the start and 15 halfway. When the timer runs out,
	/// StopShake restores both positions.
	/// </summary>
	private void SetShake()
	{
		if (m_ShakeIntervalTimer <= 0f)
		{
			m_ShakeIntervalTimer = k_ShakeInterval;
			m_ShakeCurrentIntensity = m_ShakeIntensity * m_ShakeTimer / k_ShakeTime;
			Vector3 shakeOffset = UnityEngine.Random.insideUnitCircle * m_ShakeCurrentIntensity;
			upperHpRectTransform.localPosition = m_OriginalHpLocalPosition + shakeOffset;
			hitRectTransform.localPosition = m_OriginalHitLocalPosition + shakeOffset;
		}
		else
		{
			m_ShakeIntervalTimer -= Time.deltaTime;
		}
		m_ShakeTimer -= Time.deltaTime;
		if (m_ShakeTimer <= 0f)
		{
			StopShake();
		}
	}
}
