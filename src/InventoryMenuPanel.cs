/*
 * Fills the inventory menu's primary and secondary weapon icons from the loaded weapon icon
 * sprites, then loads the player's helmet, each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryMenuPanel : MonoBehaviour
{
	public Image primaryWeaponIconImage;
	public Image secondaryWeaponIconImage;

	void OnEnable()
	{
        // Weapon icons are loaded before SetWeaponIcons reads sprites from them.
        SceneSingleton<MainMenuLoadManager>.Instance.LoadWeaponIcons();
		SetWeaponIcons();
		SceneSingleton<MainMenuLoadManager>.Instance.LoadPlayerHelmet(Global.Instance.helmetIdForResourceLoad, true);
	}

	public void SetWeaponIcons()
	{
		primaryWeaponIconImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", Global.Instance.primaryWeaponId);
		// Init runs after each sprite is assigned, so it sees the new sprite.
		primaryWeaponIconImage.GetComponent<AtlasPivotToPositionOnce>().Init();
		secondaryWeaponIconImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/WeaponIcons", Global.Instance.secondaryWeaponId);
		secondaryWeaponIconImage.GetComponent<AtlasPivotToPositionOnce>().Init();
	}
}
