/*
 * Button that moves the parent HorizontalScroller to tab moveTab and can also activate a target
 * object. Awake finds the scroller and the button and wires up the click. Both click paths first
 * check the network when checkNetworkConnect is set. When activeTarget is false, the target is
 * deactivated whenever this button is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HorizontalButton : MonoBehaviour
{
    public bool activeTarget = true;
    public int moveTab;
    public GameObject targetGameObject;
    public bool checkNetworkConnect;

    private HorizontalScroller m_HorizontalScroller;
    private Button m_Button;

    void OnDisable ()
    {
        // Targets that this button does not activate are hidden when it is disabled.
        if(!this.activeTarget)
        {
            this.targetGameObject.SetActive (false);
        }
    }

    protected virtual void Awake()
    {
        m_HorizontalScroller = GetComponentInParent<HorizontalScroller>();
        m_Button = GetComponent<Button>();
        m_Button.onClick.AddListener(() => { this.OnButtonClick(); } );
    }

    public virtual void OnButtonClick()
    {
        if(!this.CheckNetwork ())
        {
            return;
        }

        if (m_HorizontalScroller == null)   // 레퍼런스 못불러 올 때
        {
            Awake();
        }
        m_HorizontalScroller.GotoTab(moveTab);
        if (activeTarget)
        {
            targetGameObject.SetActive(true);
        }
    }

    public virtual void ButtonClickWithoutTabChangeSound()
    {
        if(!this.CheckNetwork ())
        {
            return;
        }

        if (m_HorizontalScroller == null)   // 레퍼런스 못불러 올 때
        {
            Awake();
        }
        // Differs from OnButtonClick only in passing false as GotoTab's second argument.
        m_HorizontalScroller.GotoTab(moveTab, false);
        if (activeTarget)
        {
            targetGameObject.SetActive(true);
        }
    }

    protected bool CheckNetwork()
    {
        if(this.checkNetworkConnect)
        {
            // With no NTP offset, the network counts as unavailable. It retries the server time,
            // shows the network error popup and blocks the click.
            if(UnbiasedTime.Instance.ntpTimeOffset == null)
            {
                UnbiasedTime.Instance.TryGetServerTimeAndForceVersion();
                GlobalUi.Instance.globalPopup.ShowSystemPopupPanel (GameData.Instance.text ["Popup_NetworkError"]);
                return false;
            }
        }
        return true;
    }
}
