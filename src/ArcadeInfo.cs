/*
 * Shows one bonus-stage entry. Init loads its thumbnail and cartridge sprites by stage id and
 * remembers the cartridge item and click callback. Refresh then updates the owned count, the
 * locked overlay and the new mark. A click hands the stage id back to the callback from Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeInfo : MonoBehaviour
{
    public GameObject disableBg;
    public Image bgImage;
    public Image thumbnailImage;
    public Image cartridgeImage;

    public Text myCartridgeCountText;
	public GameObject newMarkObject;

    System.Action<string> m_ButtonClickCallBack;
    string m_BonusStageId;
    private string m_CatridgeItemId = string.Empty;

    public void Init(string bonusStageId, BonusStageInfo bonusStageInfo, System.Action<string> buttonClickCallBack)
    {
        m_BonusStageId = bonusStageId;
        m_ButtonClickCallBack = buttonClickCallBack;

        thumbnailImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/BonusStageThumbnail", "Thumbnail_" + bonusStageId);
        cartridgeImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/BonusStageThumbnail", "Cartridge_" + bonusStageId);

        m_CatridgeItemId = bonusStageInfo.cartridgeItemId;
        Refresh();
    }

    public void Refresh()
    {
        int cartridgeCount;
        // A stage with no cartridge item shows a fixed 99 and is never dimmed; otherwise the count
        // comes from the owned item total, and the overlay shows while the stage isn't contained
        // in the global state.
        if (string.IsNullOrEmpty(m_CatridgeItemId))
        {
            cartridgeCount = 99;
            disableBg.SetActive(false);
        }
        else
        {
            cartridgeCount = (int)Global.Instance.GetItemCount(m_CatridgeItemId);
            disableBg.SetActive(!Global.Instance.ContainBonusStage(m_BonusStageId));
        }

        myCartridgeCountText.text = cartridgeCount.ToString("#,##0");
        RefreshNewMark();
    }

    /// <summary>
    /// If OnEnable runs before Init, the cartridge id is still empty, so the mark update is
    /// skipped.
    /// </summary>
    void OnEnable()
    {
        RefreshNewMark();
    }

    void RefreshNewMark()
    {
        // Without a cartridge item the new mark keeps whatever state it already had.
        if (!string.IsNullOrEmpty(m_CatridgeItemId))
            newMarkObject.SetActive(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.Catridge, m_CatridgeItemId));
    }

    public void OnButtonClick()
    {
        m_ButtonClickCallBack(m_BonusStageId);
    }
}
