/*
 * Cycles the SpriteRenderer through spriteArray, one sprite per changeInterval seconds; the first
 * change, to sprite 0, happens after one interval.
 */
using UnityEngine;

/**
 @brief 往gameObject添加SpriteRenderer的sprite改变脚本
 [date]2014-12-21
*/

[RequireComponent(typeof(SpriteRenderer))]
public class SimpleSpriteChanger : MonoBehaviour {
    public float changeInterval = 0.5f;
    public Sprite[] spriteArray;
    
    private SpriteRenderer m_SpriteRenderer;
    private float m_ElapsedTime = 0.0f;
    private int m_Index = 0;
    
    private void Awake() {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
    }
    
    private void Update() {
        if(spriteArray.Length == 0) {
            return;
        }

        m_ElapsedTime += Time.deltaTime;
        if (m_ElapsedTime >= changeInterval) {
            // Subtracting rather than zeroing keeps the remainder, so the cadence does not drift
            // with frame time.
            m_ElapsedTime -= changeInterval;
            // Wrapping before the read also covers an array shrunk at runtime.
            if(m_Index >= spriteArray.Length) {
                m_Index = 0;
            }
            m_SpriteRenderer.sprite = spriteArray[m_Index];
            m_Index++;
        }
    }
}
