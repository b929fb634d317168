/*
 * Places this RectTransform at a Text's anchored position plus offset, shifted left by the text's
 * full preferred width for Right or half of it for Center. Runs on enable and through
 * ResetPosition, at the end of the frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/**
 * @brief 根据文字长度进行移动位置
 * @date 2015.10.22
 */
[RequireComponent(typeof(RectTransform))]
public class PositionOffsetByTextWidth : MonoBehaviour {
    public enum Align {
        Center,
        Right
    }

    public Align align;
    public Text targetText;
    public Vector2 offset;

    private RectTransform m_RectTransform;

    [ContextMenu("Awake")]
    private void Awake() {
        if(targetText == null) {
            // Without an assigned Text, takes the first one found on this object or its children.
            targetText = gameObject.GetComponentInChildren<Text>();
        }
        m_RectTransform = gameObject.GetComponent<RectTransform>();
    }

    private void OnEnable() {
        ResetPosition();
    }

    [ContextMenu("ResetPosition")]
    public void ResetPosition() {
        StartCoroutine(ResetPositionDelay());
    }

    private IEnumerator ResetPositionDelay() {
        yield return new WaitForEndOfFrame(); //http://forum.unity3d.com/threads/180887-Text-doesn-t-have-a-length-until-one-frame-later
        Vector2 newPos = targetText.rectTransform.anchoredPosition;
        newPos += offset;
        // Anchored position (0,0), offset (10,0) and preferredWidth 80 give x = -30 for Center and
        // x = -70 for Right.
        if (align == Align.Right) {
            newPos.x -= targetText.preferredWidth;
        } else if (align == Align.Center) {
            newPos.x -= targetText.preferredWidth * 0.5f;
        }
        m_RectTransform.anchoredPosition = newPos;
    }
}
