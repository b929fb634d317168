using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI Image를 Loopback 조건을 확인하여 y값을 무한 수직으로 움직인다(loop)
/// </summary>
[RequireComponent(typeof(Image))]
public class UiImageVerticalLoopMove : MonoBehaviour
{
    public float speed = -1f;                           // 이미지 loop 속도
    public Image targetImage;
    public float minY;                                  // Loopback 기준(y)
    public int loopBackAmount = 2;                      // Loopback 된 순간 img.posY + (imageHeight * loopBackAmount)
    public int imageHeight;

    private Vector2 m_CurrentPosition;

    private void Awake()
    {
        m_CurrentPosition = targetImage.rectTransform.anchoredPosition;
    }

    private void Update()
    {
        m_CurrentPosition.y -= speed * Time.deltaTime;
        targetImage.rectTransform.anchoredPosition = m_CurrentPosition;

        // Wraps after crossing minY. With height 100 and amount 2 it jumps up 200, for two tiled
        // copies.
        if (m_CurrentPosition.y < minY)
        {
            m_CurrentPosition.y += (imageHeight * loopBackAmount);
        }
    }
}
