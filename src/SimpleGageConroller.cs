/*
 * Sets an Image's width between minWidth and maxWidth from a 0–1 fraction, hiding the image at 1%
 * or less.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SimpleGageConroller : MonoBehaviour
{
    private const float k_ShowingMinGagePercent = 0.01f;
    public float minWidth;
    public float maxWidth;

    private Image m_Image;

    private void Awake()
    {
        m_Image = GetComponent<Image>();
    }

    public void SetValue(float percent)
    {
        // For example, min 20, max 220 and percent 0.5 give 120; exactly 0.01 hides the image.
        if (percent > k_ShowingMinGagePercent)
        {
            m_Image.enabled = true;
            m_Image.rectTransform.sizeDelta = new Vector2((maxWidth - minWidth) * percent + minWidth, m_Image.rectTransform.sizeDelta.y);
        }
        else
        {
            m_Image.enabled = false;
        }
    }
}
