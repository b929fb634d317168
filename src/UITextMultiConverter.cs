/*
 * Sets the Text to the GameData string for stringId1, then the literal splitter, then the string
 * for stringId2. It does this on Awake or Reset, and only once GameData is initialized.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UiTextMultiConverter : MonoBehaviour
{
	public string stringId1;
	public string splitter;
	public string stringId2;
	
	void Awake()
	{
		Reset ();
	}
	
	public void Reset()
	{
		if(GameData.Instance.isInitialized)
		{
			var strBuilder = new StringBuilder();

			strBuilder.Append(GameData.Instance.text[stringId1]);
			strBuilder.Append(splitter);
			strBuilder.Append(GameData.Instance.text[stringId2]);

			GetComponent<Text>().text = strBuilder.ToString();
		}
	}
}
