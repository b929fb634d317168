/*
 * Lifts a menu button out of its layout onto the communication panel's tutorial layer so it can be
 * highlighted, and restores it after one click. Init leaves an empty placeholder at the button's
 * sibling index, reparents the button, and swaps its click event for one that only calls
 * OnClickButton. LateUpdate keeps the button and indicator tracking the placeholder. OnClickButton
 * undoes all of this, invokes the original click listeners, and calls the tutorial callback before
 * or after them as firstRunOriginalButtonEvent decides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuTutorialButton : MonoBehaviour 
{
    public enum ButtonType
    {
        items,
        shop,
        secondaryWeapon,
        LockedSecondaryWeapon,
        DevelopWeapon,
        Modes,
        ArcadeRoom,
        Achievenment,
        DailyBox,
        SachikaCoupon,
        BuySchematic
    }

    public ButtonType buttonType;
    public bool firstRunOriginalButtonEvent;

    private Action onClickEvent;
    private bool m_MoveOriginalParent;
    private int m_OriginalDepth;
    private GameObject emptyObject;
    private Transform m_OriginalParent;
    private MenuCommunicationPanel m_MenuCommunicationPanel;
    private Button.ButtonClickedEvent originalButtonClickEvent;

    public void Init(MenuCommunicationPanel menuCommunicationPanel, Action clickEvent)
    {
        onClickEvent = clickEvent;

        m_MoveOriginalParent = true;
        m_MenuCommunicationPanel = menuCommunicationPanel;
        // Saved so the button returns to the same place in its parent's child order.
        m_OriginalDepth = transform.GetSiblingIndex();
        m_OriginalParent = transform.parent;
        emptyObject = new GameObject("EmptyTutorialButton");

        m_MenuCommunicationPanel.tutorialButtonParent.position = m_OriginalParent.position;
        m_MenuCommunicationPanel.tutorialButtonParent.localScale = m_OriginalParent.localScale;

        emptyObject.AddComponent<RectTransform>();
        emptyObject.transform.SetParent(m_OriginalParent);
        // The placeholder keeps the layout slot, and LateUpdate copies its position, so layout
        // movement still carries the button.
        emptyObject.transform.position = transform.position;
        emptyObject.transform.SetSiblingIndex(m_OriginalDepth);

        transform.SetParent(m_MenuCommunicationPanel.tutorialButtonParent);

        m_MenuCommunicationPanel.buttonIndicator.transform.position = transform.position;
        m_MenuCommunicationPanel.buttonIndicator.transform.SetAsLastSibling();

        var button = gameObject.GetComponentInChildren<Button>();
        // The original event object is stored and replaced by an empty one, so none of its
        // listeners fire while the button is spotlighted.
        originalButtonClickEvent = button.onClick;
        button.onClick = new Button.ButtonClickedEvent();

        var buttonCount = button.onClick.GetPersistentEventCount();
        for (int i = 0; i < buttonCount; ++i)
        {
            button.onClick.SetPersistentListenerState(i, UnityEventCallState.Off);
        }

        button.onClick.AddListener(OnClickButton);
    }

    public void OnClickButton()
    {
        // DestroyImmediate removes the placeholder at once, so it no longer occupies a slot when
        // the sibling index is restored below.
        DestroyImmediate(emptyObject);

        transform.SetParent(m_OriginalParent);
        transform.SetSiblingIndex(m_OriginalDepth);

        // Stops LateUpdate from reading the destroyed placeholder.
        m_MoveOriginalParent = false;

        if (!firstRunOriginalButtonEvent)
            onClickEvent();

        var button = gameObject.GetComponentInChildren<Button>();
        button.onClick.RemoveListener(OnClickButton);

        var buttonCount = button.onClick.GetPersistentEventCount();
        for (int i = 0; i < buttonCount; ++i)
        {
            button.onClick.SetPersistentListenerState(i, UnityEventCallState.RuntimeOnly);
        }

        button.onClick = originalButtonClickEvent;
        originalButtonClickEvent = null;

        // Runs the original listeners once, as a normal click would.
        button.onClick.Invoke();

        if (firstRunOriginalButtonEvent)
            onClickEvent();
    }

    /// <summary>
    /// Follows the placeholder every frame and keeps the tutorial layer's scale matched to the
    /// original parent.
    /// </summary>
    void LateUpdate()
    {
        if (!m_MoveOriginalParent)
            return;

        transform.position = emptyObject.transform.position;
        m_MenuCommunicationPanel.buttonIndicator.transform.position = transform.position;
        m_MenuCommunicationPanel.tutorialButtonParent.localScale = m_OriginalParent.localScale;
    }
}
