/*
 * Replaces the Text's content with GameData's string for stringId, and only once GameData is
 * initialized.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UiTextConverter : MonoBehaviour
{
	public string stringId;

	void Awake()
	{
		Reset ();
	}
	
	public void Reset()
	{
		if(GameData.Instance.isInitialized)
			GetComponent<Text>().text = GameData.Instance.text[stringId];
	}
}
