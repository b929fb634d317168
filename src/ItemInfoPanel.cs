/*
 * Shows one sellable item row: icon, rarity frame, localized name, total sell price and count,
 * with the count group placed just after the name text. The sell button opens a sell popup for the
 * stored id and count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoPanel : MonoBehaviour
{
	const string k_CountPrefix = "x ";

    public Sprite rareIconBoxSprite;
    public Sprite normalIconBoxSprite;

	public Image iconBoxImage;
	public Text nameText;
	public Text priceText;
	public Text countText;
    public Image itemIcon;
	public RectTransform countGroupTransform;

	[HideInInspector]
	public int itemCount;

	string m_itemId = string.Empty;
	public string itemId			{ get {return m_itemId;} }
	public ItemInfo itemInfo		{ get; private set;}

	public void Load(string itemId, int count)
	{
		m_itemId = itemId;

		// itemCount is public so the owning list can lower it after a sale and then call
		// RefreshItemCount.
		itemCount = count;
		itemInfo = GameData.Instance.items[itemId];
		RefreshItemCount();
		
		// Every Schematic item shares one icon instead of a per-id sprite.
		if (itemInfo.itemType=="Schematic")
		{
			itemIcon.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Items/ItemIcons", "Schematic");
		}
		else
		{
			itemIcon.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Items/ItemIcons", itemId);
		}
		itemIcon.SetNativeSize();

        // Grade 1 or higher gets the rare frame; grade 0 or below gets the normal one.
        iconBoxImage.sprite = itemInfo.grade >= 1 ? rareIconBoxSprite : normalIconBoxSprite;
		nameText.text = GameData.Instance.text[itemInfo.displayNameTextId];
		
		// 판매 가격은 아이템 하나당 고정이다.(어떠한 보정치인지 관련 인자도 없음.)
		priceText.text = (itemInfo.sellPrice * itemCount).ToString("#,##0");
		int nameWidth = (int)nameText.preferredWidth;

		// The count group starts 30 units past the end of the name text, measured from its
		// preferred width.
		countGroupTransform.anchoredPosition = new Vector2((int)nameText.rectTransform.anchoredPosition.x + nameWidth + 30, countGroupTransform.anchoredPosition.y);		
	}

	public void RefreshItemCount()
	{		
		countText.text = k_CountPrefix + itemCount.ToString();
	}
	
	public void OnSellButtonClick()
	{
		// Does nothing before Load has set an id.
		if (string.IsNullOrEmpty(m_itemId))
			return;

		SceneSingleton<MainMenuPopupManager>.Instance.ShowItemSellPopup(m_itemId, itemCount);
	}
}
