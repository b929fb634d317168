/*
 * Shrinks an Image uniformly to fit within maxWidth by maxHeight, then moves it vertically so its
 * top stays at or below positionUpLimit, or its bottom at or above positionDownLimit. ResetSize
 * must be called after the size changes, and the work runs at the end of the frame in a coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/**
 * @brief Image尺寸限制器
 * @date 2015.4.11
 */
[RequireComponent(typeof(Image))]
public class ImageSizeLimiter : MonoBehaviour {
    public int maxWidth = 100;
    public int maxHeight = 100;
    public int positionUpLimit = 64; // 用于话语云。话语云不能超过格子以上
    public int positionDownLimit = -100000;// 用于话语云。话语云不能超过格子以上
    
    private Vector3 m_OriginalScale;
    private Image m_Image;
    
    private void Awake() {
        m_Image = GetComponent<Image>();
        m_OriginalScale = m_Image.transform.localScale;
    }

    public void ResetSize() {
        StartCoroutine(ResetSizeDelay());
    }

    private IEnumerator ResetSizeDelay() {
        yield return new WaitForEndOfFrame(); //http://forum.unity3d.com/threads/180887-Text-doesn-t-have-a-length-until-one-frame-later
        float newScale = float.MaxValue;
        
        // Restoring the original scale first makes repeated calls measure from the same baseline
        // rather than compounding earlier shrinks.
        m_Image.transform.localScale = m_OriginalScale;
        
        // 重置大小本来应该由Update更新rectTransform.sizeDelta的来调整。
        // 但此处用的是LateUpdate，要本帧显示，就只能用协同，末尾是WaitForEndOfFrame
        
        Vector3 currentScale = m_OriginalScale;
        if (m_Image.rectTransform.sizeDelta.x * currentScale.x > maxWidth) {
            // The result is an absolute scale, not a multiple of the original: sizeDelta 200x50
            // with maxWidth 100 gives 0.5 on X and Y.
            newScale = Mathf.Min(newScale, maxWidth / m_Image.rectTransform.sizeDelta.x);
        }
        if (m_Image.rectTransform.sizeDelta.y * currentScale.y > maxHeight) {
            newScale = Mathf.Min(newScale, maxHeight / m_Image.rectTransform.sizeDelta.y);
        }
        // A value still at float.MaxValue means neither limit was exceeded, so the original scale
        // is kept.
        if (newScale != float.MaxValue) {
            m_Image.transform.localScale = new Vector3(newScale, newScale, 1f);
        }

        // 按顶部用于话语云。话语云不能超过格子以上 

        float sizeHalfHeight = m_Image.rectTransform.sizeDelta.y * m_Image.transform.localScale.y * 0.5f;

        // Half height uses the scaled size; a height of 40 at scale 0.5 gives 10, so an upper
        // limit of 64 puts the centre at 54. Only one edge is corrected, and the upper limit wins
        // when both are crossed.
        if (m_Image.rectTransform.anchoredPosition.y + sizeHalfHeight > positionUpLimit) {
            m_Image.rectTransform.anchoredPosition
                = new Vector2(m_Image.rectTransform.anchoredPosition.x, positionUpLimit - sizeHalfHeight);

        } else if (m_Image.rectTransform.anchoredPosition.y - sizeHalfHeight < positionDownLimit) {
            m_Image.rectTransform.anchoredPosition
                = new Vector2(m_Image.rectTransform.anchoredPosition.x, positionDownLimit + sizeHalfHeight);
        }

    }
}
