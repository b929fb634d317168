/*
 * On enable, shows the primary button's focus marker when that button is active and interactable;
 * otherwise the marker is left as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupButtonsPanel : MonoBehaviour
{
    public GameObject primaryButtonFocusObject;

    public Button primaryButton;

    private void OnEnable()
    {
        if (primaryButton.gameObject.activeSelf && primaryButton.interactable)
		{
			primaryButtonFocusObject.SetActive(true);
		}
	}
}
