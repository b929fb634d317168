/*
 * Lists the game modes and shows either a countdown or a closed notice. On enable it builds one
 * GameModeInfoPanel per entry in GameData gameModes, once per panel. That build may start a
 * first-visit dialogue or a clear popup. The enable then forces an immediate Update. Update is
 * throttled by infoTextRefreshInterval and tracks open or closed through Utils.IsGameModeDay.
 * Texts, colors and rows change only on a state change, while the remaining time is rewritten on
 * every open tick.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModePanel : MonoBehaviour
{
    private enum OpenState
    {
        /// <summary>
        /// Starting from NoCheck makes the first refresh apply one of the two real states.
        /// </summary>
        NoCheck,
        Open,
        Close
    }

    public Text remainTimeText;
    public Text noEventTimeText;
    public Image upperBarBg;
    public float infoTextRefreshInterval = 1f;
    public GameObject gameModeInfoObject;
    public RectTransform gameModeListTransform;
    private GameModeInfoPanel[] m_InfoPanels;
    private float m_infoTextRefreshElapsedTime = 0;
    
    private OpenState m_CurrentState = OpenState.NoCheck;

    void OnEnable()
    {
        LoadGameModeInfo ();
        // Presetting the elapsed time to the interval makes the Update call below refresh right
        // away.
        m_infoTextRefreshElapsedTime = infoTextRefreshInterval;
        Update ();
    }

    private void LoadGameModeInfo()
    {
        // Rows are built only once; later enables reuse them.
        if(m_InfoPanels != null)
        {
            return;
        }

        var enumerator = GameData.Instance.gameModes.GetEnumerator ();
        m_InfoPanels = new GameModeInfoPanel[GameData.Instance.gameModes.Count];
        int panelCount = 0;
        while (enumerator.MoveNext ()) {
            GameObject infoObject = Instantiate<GameObject> (gameModeInfoObject);
            var panel = infoObject.GetComponent<GameModeInfoPanel> ();
            infoObject.transform.SetParent (gameModeListTransform);
            this.m_InfoPanels [panelCount++] = panel;
            panel.Init (enumerator.Current.Key, enumerator.Current.Value);
        }

        // The first-visit dialogue takes priority. The clear popup appears only when coming back
        // from a game mode whose stage has at least one clear.
        if (!Global.Instance.ContainOldMenuDialogue ("FirstEnterGameMode")) {
            MainMenuManager.Instance.communicationPanel.StartMenuDialogue ("FirstEnterGameMode", this.OnFinishMenuDialogue);
        } else if(Global.Instance.isBackGameMode && GameData.Instance.gameModes.ContainsKey(Global.Instance.stageId)
            && Global.Instance.GetStageTotalClearCount(Global.Instance.stageId) > 0) {
            if(GameData.Instance.gameModes[Global.Instance.stageId].isLastStage)
            {
                MainMenuPopupManager.Instance.ShowUpperGoldIncreasePopup (GameData.Instance.text ["GameMode_LastStageClear"], 3.5f);
            }
            else
            {
                MainMenuPopupManager.Instance.ShowUpperGoldIncreasePopup (GameData.Instance.text ["GameMode_StageClear"], 3.5f);
            }
        }
    }

    private void OnFinishMenuDialogue()
    {
        // Marks the dialogue as seen when it ends, so later builds skip it.
        Global.Instance.SetOldMenuDialogueForce ("FirstEnterGameMode");
    }

    private void RefreshOpenState()
    {
        if (m_InfoPanels == null) {
            return;
        }

        for (int i = 0; i < m_InfoPanels.Length; i++)
        {
            m_InfoPanels [i].Refresh ();
        }
    }

    private void SetRemainEventTimeString()
    {
        System.DateTime currentTime = UnbiasedTime.Instance.Now ();
        int dayOfWeek = (int)currentTime.DayOfWeek;
        // The countdown targets the next Monday (DayOfWeek 1). On Wednesday (3), remain becomes 8
        // and AddDays(5) lands on Monday. On Sunday (0), AddDays(1) is used. On Monday itself it
        // targets the following Monday.
        int remain = 1;
        if (remain <= dayOfWeek)
        {
            remain += 7;
        }

        System.DateTime endTime = currentTime.AddDays (remain - dayOfWeek);
        System.TimeSpan remainTime = endTime - currentTime;
        // Subtracting the time of day moves the end to midnight at the start of that Monday.
        remainTime -= endTime.TimeOfDay;

        this.remainTimeText.text = Utils.TimeSpanToStringHHMMSS (remainTime);
    }

    void Update ()
    {
        this.m_infoTextRefreshElapsedTime += Time.deltaTime;
        if(this.m_infoTextRefreshElapsedTime >= this.infoTextRefreshInterval)
        {
            if(Utils.IsGameModeDay())
            {
                if(m_CurrentState != OpenState.Open)
                {
                    m_CurrentState = OpenState.Open;
                    this.remainTimeText.gameObject.SetActive (true);
                    this.noEventTimeText.gameObject.SetActive (false);
                    this.upperBarBg.color = Color.white;
                    this.RefreshOpenState ();
                }

                SetRemainEventTimeString ();
            }
            else
            {
                if(m_CurrentState != OpenState.Close)
                {
                    m_CurrentState = OpenState.Close;
                    this.remainTimeText.gameObject.SetActive (false);
                    this.noEventTimeText.gameObject.SetActive (true);
                    this.upperBarBg.color = Color.red;
                    this.RefreshOpenState ();
                }
            }
            // Subtracting instead of zeroing carries leftover time forward, so refreshes stay
            // close to one per interval.
            this.m_infoTextRefreshElapsedTime -= this.infoTextRefreshInterval;
        }
    }
}
