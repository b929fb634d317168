/*
 * Animates the player's level label and experience gauge after a start delay. Static fields keep
 * the last shown level and experience across instances. On the first run the values come straight
 * from Global and the gauge fills from empty; later runs start from the last shown values.
 * SetViewer fills the gauge for the shown level. If that level is below the player's, it fills to
 * the level cap, and GageAniComplete raises the level, empties the gauge and calls SetViewer again
 * until the two levels match.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GageScaleController))]
public class ExpViewer : MonoBehaviour
{
    private static bool m_IsFirstRun = true;
    private static int m_Exp;
    /// <summary>
    /// Experience at which the shown level begins; the gauge shows experience measured from this
    /// base.
    /// </summary>
    private static int m_PreLevelExp;

    public Text levelText;
    public float startDelay = 1f;

    public static int level = 1;

    private GageScaleController m_GageScaler;
    private bool m_IsStarted;
    private float m_StartDelay;

    void Awake()
    {
        m_GageScaler = GetComponent<GageScaleController>();
    }

    void Update()
    {
        if (!m_IsStarted && GameData.Instance.isInitialized)
        {
            if (m_StartDelay < startDelay)
            {
                // Runs only on the first frame of the delay, because the counter is still 0. It
                // shows the stored level and gauge without animation.
                if (m_StartDelay == 0)
                {
                    if (m_IsFirstRun)
                    {
                        levelText.text = GameData.Instance.text["Level"] + Global.Instance.level.ToString();
                    }
                    else
                    {
                        levelText.text = GameData.Instance.text["Level"] + level.ToString();
                    }

                    m_GageScaler.SetValue(m_Exp - m_PreLevelExp, GameData.Instance.levels[level].nextLevelExp - m_PreLevelExp, false);
                }

                m_StartDelay += Time.deltaTime;
            }
            else
            {
                if (m_IsFirstRun)
                {
                    level =  (int)Global.Instance.level;
                    m_Exp = (int)Global.Instance.exp;
                    // levels[level - 1].nextLevelExp is where the current level starts, so level
                    // must be at least 1.
                    m_PreLevelExp = GameData.Instance.levels[level - 1].nextLevelExp;
                    // An empty gauge on the first run means the fill animates up from zero.
                    m_GageScaler.SetValue(0, false);
                }
                else
                {
                    m_GageScaler.SetValue(m_Exp - m_PreLevelExp, GameData.Instance.levels[level].nextLevelExp - m_PreLevelExp, false);
                }
                m_IsStarted = true;
                m_IsFirstRun = false;
                SetViewer();
            }
        }
    }

    void SetViewer()
    {
        if(level == (int)Global.Instance.level)
        {
            m_Exp = (int)Global.Instance.exp;
            m_GageScaler.OnAniComplete = null;
            SetAnimation();
        }
        else
        {
            m_GageScaler.OnAniComplete = GageAniComplete;
            // Fills that complete a whole level use the constant-speed animation.
            m_GageScaler.UseAccelAnimation = false;
            // For example, shown level 3 with player level 5: the target is
            // levels[3].nextLevelExp, which is a full gauge, and its completion moves the display
            // to level 4.
            m_Exp = GameData.Instance.levels[level].nextLevelExp;
            SetAnimation();
        }
    }

    void SetAnimation()
    {
        float exp = m_Exp - m_PreLevelExp;
        float maxExp = GameData.Instance.levels[level].nextLevelExp - m_PreLevelExp;
        m_GageScaler.SetValue(exp, maxExp);

        // At the last entry of the level table the label switches to the max-level text and the
        // gauge is drawn full.
        if(GameData.Instance.levels.Count - 1 == level)
        {
            levelText.text = GameData.Instance.text["MainUI_MaxLevel"];
            m_GageScaler.SetValue(maxExp, maxExp);
        }
        else
        {
            levelText.text = GameData.Instance.text["Level"] + level.ToString();
            m_GageScaler.SetValue(exp, maxExp);
        }
    }
    
    void GageAniComplete()
    {
        level++;
        // The finished level's cap becomes the base for the new level.
        m_PreLevelExp = GameData.Instance.levels[level - 1].nextLevelExp;
        m_GageScaler.OnAniComplete = null;
        m_GageScaler.UseAccelAnimation = true;
        m_GageScaler.SetValue(0, false);

        SetViewer();
    }
}
