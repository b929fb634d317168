/*
 * On each enable, makes the button clickable only while the configured menu dialogue is recorded.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonInteractiveSetByMenuDialogue : MonoBehaviour
{
    public string dialogueId = "FirstGetMaterial";

    void OnEnable()
    {
        gameObject.GetComponent<Button>().interactable = Global.Instance.ContainMenuDialogue(dialogueId);
    }
}
