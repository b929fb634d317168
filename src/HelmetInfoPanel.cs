/*
 * One helmet slot in the helmet list. Load fills the name, icon, click listener and new mark. A
 * click opens the helmet change popup. Its confirm callback logs a change when the helmet differs,
 * asks the parent HelmetPanel to select this helmet, and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HelmetInfoPanel : MonoBehaviour
{
    public Text nameText;
    public Image helmetIconImage;
    public GameObject selectedObject;

    public GameObject newMarkObject;

    private Button m_SelectButton;
    private string m_HelmetId;

    void Awake()
    {
        m_SelectButton = GetComponent<Button>();
        // The highlight stays off until SelectHelmet(true) is called.
        selectedObject.SetActive(false);
    }

    public void Load(string helmetId, Sprite iconSprite)
    {
        m_HelmetId = helmetId;
        HelmetInfo info = GameData.Instance.helmets[m_HelmetId];

        nameText.text = GameData.Instance.text[info.displayNameTextId];
        helmetIconImage.sprite = iconSprite;
        helmetIconImage.GetComponent<AtlasPivotToPositionOnce> ().Init ();
        m_SelectButton.onClick.AddListener(() => { this.OnButtonClicked(); });

        RefreshNewMark();
    }

    void OnButtonClicked()
    {
        MainMenuPopupManager.Instance.ShowHelmetChangePopup (m_HelmetId, new BasePopup.OnConfirmCallbackEvent (this.OnSelectButtonClicked));
    }

    public void SelectHelmet(bool value)
    {
        if (value)
        {
            selectedObject.SetActive(true);
        }
        else
        {
            selectedObject.SetActive(false);
        }
    }

    private void OnSelectButtonClicked()
    {
        // The change log counts only picks that differ from the current helmet.
        if(Global.Instance.helmetId != m_HelmetId)
        {
            Global.Instance.IncreaseLog ("ChangeHelmet", 1);
        }
        
        // Starting from the parent transform means the search begins above this row.
        transform.parent.GetComponentInParent<HelmetPanel>().SelectHelmet(m_HelmetId);
        Global.Instance.SaveDifficulties();
    }

    public void RefreshNewMark()
    {
        newMarkObject.SetActive(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.Helmet, m_HelmetId));
    }
}
