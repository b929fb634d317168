/*
 * Sells a chosen amount of one item for gold. Init reads the item id and the owned count, and
 * starts the amount at the full count. The minus and plus buttons keep the amount between 1 and
 * that count. Confirming closes the popup through the base class first. Items of grade 1 and above
 * then ask a yes/no question before selling, and lower grades sell at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSellPopupPanel : BasePopup
{
    public AudioClip                sellClip;

    public ItemSellPanel            itemPanel;
    public Text                     nameText;
    public Text                     priceText;
    public Text                     countText;
    public Text                     totalPriceText;
    public Text                     descriptionText;

    private ItemInfo                m_ItemInfo;
    private string                  m_ItemId;
    private int                     m_ItemCount;
    /// <summary>
    /// Amount being sold; Init replaces the default of 1 with the owned count.
    /// </summary>
    private int                     m_SellCount     = 1;

    public override void Init( OnConfirmCallbackEvent confirmCallbackFunction = null , OnCancelCallbackEvent cancelCallbackFunction = null ,
                               params string[] values )
    {
        base.Init( confirmCallbackFunction , cancelCallbackFunction , values );

        m_ItemId        = values[0];
        int itemCount   = int.Parse( values[1] );
        m_SellCount     = itemCount;

        m_ItemInfo    = GameData.Instance.items[m_ItemId];
        m_ItemCount     = itemCount;

        nameText.text          = GameData.Instance.text[m_ItemInfo.displayNameTextId];
        priceText.text         = m_ItemInfo.sellPrice.ToString();
        descriptionText.text   = GameData.Instance.text[m_ItemInfo.descriptionTextId];

        SetCountText();
    }

    private void SetCountText()
    {
        countText.text        = m_SellCount.ToString("#,##0");
        // Total is sellPrice × amount, for example 40 × 3 = 120, shown with group separators.
        totalPriceText.text   = ( m_ItemInfo.sellPrice * m_SellCount ).ToString("#,##0");
    }

    public void OnCountMinusButtonClick()
    {
        if ( m_SellCount <= 1 )
            return;

        --m_SellCount;
        SetCountText();
    }

    public void OnCountPlusButtonClick()
    {
        // Stops at the owned count, so the amount never exceeds what the player has.
        if ( m_ItemCount <= m_SellCount )
            return;

        ++m_SellCount;
        SetCountText();
    }

    public override void OnConfirmEvent()
    {
        base.OnConfirmEvent();

        // gain gold
        if ( 1 <= m_ItemInfo.grade )
        {
            string popupString  = string.Format( GameData.Instance.text["Popup_DoYouSellItem"] , GameData.Instance.text[m_ItemInfo.displayNameTextId] , m_SellCount , ( m_ItemInfo.sellPrice * m_SellCount ).ToString( "#,##0" ) );
            SceneSingleton<MainMenuPopupManager>.Instance.ShowNormalPopup( popupString , false , OnItemSellClick , null );
        }
        else
            OnItemSellClick();
    }

    /// <summary>
    /// Removes the items, adds the gold and saves both. It then clears the weapon upgrade marks and
    /// refreshes the shop tab mark, and logs the economy event with the new gold total. Last, it
    /// updates the item slot and shows a gold message for 1 second.
    /// </summary>
    private void OnItemSellClick()
    {
        int gainGold    = m_ItemInfo.sellPrice * m_SellCount;
        Global.Instance.RemoveItem( m_ItemId , m_SellCount );
        Global.Instance.IncreaseTotalGold( gainGold );

        Global.Instance.SaveItems();
        Global.Instance.SaveResources();

        Global.Instance.ResetAllWeaponUpgradeMarks();
        SceneSingleton<MainMenuManager>.Instance.RefreshShopTabMark();

        GlobalUi.Instance.spectrum.EconomySourceEvent( "shop" , "sell_scrap" , "" , "gold" , gainGold , (int)Global.Instance.totalGold );

        itemPanel.RefreshItem( m_ItemId , m_SellCount );

        SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperGoldIncreasePopup( string.Format( GameData.Instance.text["Popup_GainGold"] , gainGold.ToString( "#,##0" ) ) , 1f , null );
        SoundManager.Instance.PlayEffect( sellClip );
    }
}
