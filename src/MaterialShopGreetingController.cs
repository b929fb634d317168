/*
 * On each enable, picks the shop background and either shows a random greeting line or hides the
 * greeting, depending on whether the FirstGetMaterial dialogue is recorded.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialShopGreetingController : MonoBehaviour
{
	public Sprite shopBgNoneCobra;
	public Sprite shopBgWithCobra;
	public Image shopBg;
	public Text greetingText;
	public Image greetingTextBg;

	void OnEnable()
	{
		if (Global.Instance.ContainMenuDialogue("FirstGetMaterial"))
		{
			// Random.Range with ints excludes its upper bound, so every array index can be picked.
			string getGreetingText = GameData.Instance.shopDialogueArray[Random.Range(0, GameData.Instance.shopDialogueArray.Length)];
			
			greetingText.text = GameData.Instance.text[getGreetingText];
			shopBg.sprite = shopBgWithCobra;
			greetingText.gameObject.SetActive(true);
			greetingTextBg.gameObject.SetActive(true);
		}
		else
		{
			shopBg.sprite = shopBgNoneCobra;
			greetingText.gameObject.SetActive(false);
			greetingTextBg.gameObject.SetActive(false);
		}
	}
}
