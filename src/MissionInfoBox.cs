using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mission line of a stage: its description and a mark shown when the mission is cleared. Used
/// by the stage enter popup and the result screen, which deactivate the boxes they do not need.
/// </summary>
public class MissionInfoBox : MonoBehaviour
{
    public Text descriptionText;
    public GameObject clearMarkObject;

    public void SetInfo(bool isClear, string description)
    {
        gameObject.SetActive(true);

        descriptionText.text = description;
        clearMarkObject.SetActive(isClear);
    }

    public void Deactive()
    {
        gameObject.SetActive(false);
    }
}
