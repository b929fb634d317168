/*
 * Hides the image at start and waits frame by frame until the Global instance exists and reports
 * initialized. It then shows the image only if the device country code equals
 * activeTargetCountryCode.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AutoEnableImageByCountry : MonoBehaviour 
{
	public Image targetImage;
	public string activeTargetCountryCode = "KR";

	void OnValidate()
	{
		if(targetImage == null)
		{
			Debug.LogError("AutoEnableImageByLanguage TargetImage is Null");
		}
	}

	IEnumerator Start () 
	{
		targetImage.enabled = false;
		while(!Global.HasInstance || !Global.Instance.isInitialized)
		{
			yield return null;
		}
		targetImage.enabled = activeTargetCountryCode == Utils.GetCountryCode();
	}
}
