/*
 * At start, writes "v" followed by the version string from Utils into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BuildVersionViewer : MonoBehaviour 
{

	// Use this for initialization
	public void Start () 
	{	
		Text versionInfoText = gameObject.GetComponent<Text>();
		versionInfoText.text = "v" + Utils.GetVersionInfoString(true);
	}
}
