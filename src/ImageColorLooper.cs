/*
 * Steps the Image through loopColorArray, holding each color for the matching entry of
 * loopIntervalArray and playing the matching clip, if there is one, at each switch. OnEnable
 * restarts from index 0 without playing a sound.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* @brief 挨帧对 image 的 color 进行更换
* @date 2014.12.30
*/
public class ImageColorLooper : MonoBehaviour {
    public Color[] loopColorArray;
    public float[] loopIntervalArray;
    public AudioClip[] clipArray; // 在颜色切换的瞬间播放音效！

    public Image targetImage; // 不能设置为SpriteRenderer，不支持Alpha

    private int m_CurrentIndex = 0;
    private float m_CurrentInterval = 0.0f;

    public void OnValidate() {
        if(loopColorArray.Length == 0) {
            Debug.LogError("Muset Be loopColorArray.Length > 0");
        }

        if(loopColorArray.Length != loopIntervalArray.Length ) {
            Debug.LogError("Muset Be loopColorArray.Length == loopIntervalArray.Length");
        }
    }

    void OnEnable() {
        if(targetImage == null) {
            // Falls back to an Image on the same object when none is assigned.
            targetImage = GetComponent<Image>();
        }
        m_CurrentIndex = 0;
        m_CurrentInterval = loopIntervalArray[m_CurrentIndex];
        targetImage.color = loopColorArray[m_CurrentIndex];
    }

    void Update() {
        m_CurrentInterval -= Time.deltaTime;
        // Time past zero is discarded when the next interval is loaded, so each color is held
        // slightly longer than its interval, by up to one frame.
        if (m_CurrentInterval < 0f) {
            m_CurrentIndex++;
            if(m_CurrentIndex >= loopIntervalArray.Length) {
                m_CurrentIndex = 0;
            }
            m_CurrentInterval = loopIntervalArray[m_CurrentIndex];
            targetImage.color = loopColorArray[m_CurrentIndex];

            // Clips are optional per index: with two clips and three colors, switching to index 2
            // plays nothing.
            if(clipArray.Length > m_CurrentIndex) {
                SoundManager.Instance.PlayEffect(clipArray[m_CurrentIndex]);
            }
        }
    }
}
