/*
 * Anchors this element to the bottom-left corner, 120 units in, when Global reports left-hand
 * controls, or to the bottom-right corner otherwise. It runs on Start and can be called again
 * after that setting changes.
 */
using UnityEngine;

public class SchematicPositionSetter : MonoBehaviour
{
    private void Start()
    {
        ChangePosition();
    }

    public void ChangePosition()
    {
        RectTransform component = GetComponent<RectTransform>();
        if (Global.Instance.isLeftControl)
        {
            component.anchorMin = Vector2.zero;
            component.anchorMax = Vector2.zero;
            component.anchoredPosition = new Vector2(120f, 0f);
        }
        else
        {
            component.anchorMin = new Vector2(1f, 0f);
            component.anchorMax = new Vector2(1f, 0f);
            component.anchoredPosition = Vector2.zero;
        }
    }
}
