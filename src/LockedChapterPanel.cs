/*
 * Shows a popup saying the chapter is locked when triggered.
 */
using UnityEngine;

public class LockedChapterPanel : MonoBehaviour
{
	public void OnLockedChapterPopup()
	{
		SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperNormalPopup(GameData.Instance.text["Popup_BlockEnterChapter"],false,null);
	}
}
