/*
 * Fades the Image continuously through loopColorArray, each leg lerping from the color just
 * reached to the next one. On enable it starts from whatever color the image already has and
 * blends to the first entry over the first interval.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* @brief 两种颜色之间平滑切换
* @date 2015.3.18
*/
public class ImageColorSmoothLooper : MonoBehaviour {
    public Color[] loopColorArray;
    public float[] loopIntervalArray;
    public Image targetImage; // 不能设置为SpriteRenderer，不支持Alpha
    
    private Color m_TargetColor;
    private Color m_CurrentColor;
    private int m_CurrentIndex = 0;
    private float m_CurrentInterval = 0.0f;
    private float m_ElapsedTime = 0.0f;
    
    public void OnValidate() {
        if(loopColorArray.Length == 0) {
            Debug.LogError("Muset Be loopColorArray.Length > 0");
        }
        
        if(loopColorArray.Length != loopIntervalArray.Length ) {
            Debug.LogError("Muset Be loopColorArray.Length == loopIntervalArray.Length");
        }
    }

    void OnEnable() {
        if (targetImage == null) {
            targetImage = GetComponent<Image>();
        }
        m_CurrentIndex = 0;
        m_CurrentInterval = loopIntervalArray[m_CurrentIndex];
        m_CurrentColor = targetImage.color;
        m_ElapsedTime = 0.0f;
        m_TargetColor = loopColorArray[m_CurrentIndex];
    }
    
    void Update() {
        m_ElapsedTime += Time.deltaTime;
        // On reaching the target, that color becomes the new start, and the next index's interval
        // sets how long the fade toward it takes; with colors A, B and intervals 1, 2, A to B
        // takes 2 s and B to A takes 1 s.
        if (m_ElapsedTime >= m_CurrentInterval) {
            m_CurrentColor = loopColorArray[m_CurrentIndex];
            m_CurrentIndex++;
            if (m_CurrentIndex >= loopIntervalArray.Length) {
                m_CurrentIndex = 0;
            }
            m_ElapsedTime = 0.0f;
            m_CurrentInterval = loopIntervalArray[m_CurrentIndex];
            m_TargetColor = loopColorArray[m_CurrentIndex];
        }
        // The fraction runs from 0 at the start of a leg to just under 1 before the switch,
        // because elapsed time resets at each switch.
        targetImage.color = Color.Lerp(m_CurrentColor, m_TargetColor, m_ElapsedTime/m_CurrentInterval);
    }
}
