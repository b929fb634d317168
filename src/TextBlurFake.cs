/*
 * Fakes a blur on a Text by placing blurCount translucent child copies in a circle of radius
 * blurDistance around it. Init builds the copies, either from Awake when initWhenAwake is set or
 * through an explicit call, and must run before Update. Update then redoes the layout when
 * blurDistance or renderBlur changes.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * @brief 伪造的Text模糊，虽然真实的Text也能做模糊的效果了，但是有ios 4.x的问题
 * @date 2016.1.12
 */
public class TextBlurFake : MonoBehaviour {
    public int blurCount = 8;
    public float blurDistance = 50;
    public float blurAlphaMultiplier = 0.5f;
    public bool initWhenAwake;
    public bool renderBlur;

    private Text m_Text;
    private Text[] m_Blurs;
    private float m_LastDistance;
    private float m_StartDistance;
    private Color m_OriginalColor;
    private bool m_LastRenderBlur;

    private void Awake() {
        if(initWhenAwake) {
            Init();
        }
    }

    public void Init() {
        m_LastRenderBlur = renderBlur;
        m_Text = GetComponent<Text>();
        m_StartDistance = blurDistance;
        m_OriginalColor = m_Text.color;
        m_Blurs = new Text[blurCount];
        // The copies take the text, font and layout as they are at this moment only; later edits
        // to the source Text are not mirrored.
        for (int i = 0; i < blurCount; i++) {
            GameObject go = new GameObject();
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            Text blur = go.AddComponent<Text>();
            blur.font = m_Text.font;
            blur.fontSize = m_Text.fontSize;
            blur.color = m_Text.color;
            blur.alignment = m_Text.alignment;
            blur.horizontalOverflow = m_Text.horizontalOverflow;
            blur.verticalOverflow = m_Text.verticalOverflow;
            blur.text = m_Text.text;
            blur.rectTransform.sizeDelta = m_Text.rectTransform.sizeDelta;
            go.SetActive(renderBlur);
            m_Blurs[i] = blur;
        }
        // m_LastDistance starts at 0, so this first call lays the copies out unless blurDistance
        // is 0.
        SetPosition();
    }

    private void SetPosition() {
        // 使得交互面板，放大界面时，有效修改文本
        if(renderBlur != m_LastRenderBlur) {
            for (int i = 0; i < m_Blurs.Length; i++) {
                m_Blurs[i].gameObject.SetActive(renderBlur);
            }
            m_LastRenderBlur = renderBlur;
        }

        if (m_LastDistance == blurDistance) {
            return;
        }
        m_LastDistance = blurDistance;
        Text blur;
        Vector2 pos;

        // Spaces the copies 360/blurCount degrees apart, starting on the +X axis; eight copies sit
        // 45 degrees apart.
        float radians = 360f / blurCount;
        m_OriginalColor = m_Text.color;
        // Alpha scales with distance relative to its value at Init: alpha 1, a start of 50, a
        // distance of 25 and a multiplier of 0.5 give 0.25, so the copies fade as they close in.
        m_OriginalColor.a = m_Text.color.a * (blurDistance / m_StartDistance) * blurAlphaMultiplier;
        for (int i = 0; i < m_Blurs.Length; i++) {
            blur = m_Blurs[i];
            float rad = radians * i * Mathf.Deg2Rad;
            pos = Vector2.zero;
            pos.x += Mathf.Cos(rad) * blurDistance;
            pos.y += Mathf.Sin(rad) * blurDistance;
            blur.rectTransform.anchoredPosition = pos;
            blur.color = m_OriginalColor;
        }
    }

    private void Update() {
        // Skips only while blur is off and was also off last time, so turning it off still reaches
        // SetPosition once to hide the copies.
        if (!renderBlur && !m_LastRenderBlur) {
            return;
        }

        SetPosition();
    }
}
