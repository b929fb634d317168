/*
 * Cycles the SpriteRenderer through spriteArray, keeping each sprite for its own entry in
 * changeIntervalArray. The arrays must be the same length; OnValidate only logs a mismatch.
 */
using UnityEngine;

/**
 @brief 往gameObject添加SpriteRenderer的sprite改变脚本
 [date]2014-12-21


Q. Why not use animation?

A. 为了用较节省的功能实现同样的效果，不用脚本控制的话，就需要制作动画。当你用animation以外的技术制作动画时，会消耗点计算量，但是一旦 "附加的脚本处理处理不需要额外的计算量" 就非常具有优势了。
你可能会这么想：动画如果只降低frame rate的话不会有多大计算量的差异，但这只是肤浅的理解而已。数毂上来说最大的差别是，通过脚本处理并附在其中一个方法的一个gameObject，能直接获得这个类的Field（大致是属性）。Animation默认只能改变固定的field内容（大致是属性）。本来Animation的 Position、Scale、Rotation 改变功能已经很方便，但是如果想改变比较特殊的field的话，工作量就会大大增加了。与此同时，也消耗了一定的计算量，从总和比较来看也许还是用打的方式做节省一点计算量。

因此，这个脚本由于只改变SpriteRenderer的引用，如果用Animation的Inspector，就会在NewAnimation的code里自动添加这个字段信息，反而计算量会变多。
*/

public class SimpleSpriteChangerInterval : MonoBehaviour {
    public Sprite[] spriteArray;
    public float[] changeIntervalArray;

    private SpriteRenderer m_SpriteRenderer;
    private float m_RemainTime = 0.0f;
    private int m_Index = 0;

    private void OnValidate() {
        if ( spriteArray.Length != changeIntervalArray.Length ) {
            Debug.LogError("spriteArray.Length != changeIntervalArray.Length");
        }
    }

    /// <summary>
    /// An empty sprite array leaves the renderer unset, which Update tolerates because it also
    /// exits early.
    /// </summary>
    private void Awake() {
        if (spriteArray.Length == 0) {
            return;
        }

        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        // The first switch waits changeIntervalArray[0] before showing sprite 0; with intervals 1
        // and 2, sprite 0 appears at 1 s, sprite 1 at 2 s and sprite 0 again at 4 s.
        m_RemainTime = changeIntervalArray[m_Index];
    }

    private void Update() {
        if (spriteArray.Length == 0) {
            return;
        }

        m_RemainTime -= Time.deltaTime;
        // Time past zero is dropped when the next interval is loaded.
        if ( m_RemainTime < 0f) {
            if (m_Index >= spriteArray.Length) {
                m_Index = 0;
            }
            m_SpriteRenderer.sprite = spriteArray[m_Index];
            m_RemainTime = changeIntervalArray[m_Index];
            m_Index++;
        }
    }
}
