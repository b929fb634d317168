/*
 * Loads the item icons each time this shop panel is enabled.
 */
using UnityEngine;

public class ShopMenuPanel : MonoBehaviour 
{
	private void OnEnable()
	{
	    SceneSingleton<MainMenuLoadManager>.Instance.LoadItemIcons();
	}
}
