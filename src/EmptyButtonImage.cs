/*
 * An Image that draws nothing. Each late update, it copies its colour to the other Images in its
 * hierarchy when the colour changes, and divides its starting size by the new x scale when the
 * scale changes.
 */
using UnityEngine;
using UnityEngine.UI;

// 버튼의 scale을 수정해도 버튼의 size는 바뀌지 않지만 버튼 자식들의 size는 바뀌는문제 보완
public class EmptyButtonImage : Image
{
    private Image[] m_ChlidImageArray;

    private Color m_PrevColor;
    private Vector3 m_PrevScale;
    private Vector2 m_OriginalSize;

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        // Clearing the mesh leaves no vertices to render.
        toFill.Clear();
    }

    protected override void Awake()
    {
        m_ChlidImageArray = GetComponentsInChildren<Image>();
        m_PrevColor = this.color;
        m_PrevScale = transform.localScale;
        m_OriginalSize = rectTransform.sizeDelta;
    }
    
    private void LateUpdate()
    {
        if(m_ChlidImageArray.Length > 1 && m_PrevColor != this.color)
        {
            m_PrevColor = this.color;
            for(int i = 1; i < m_ChlidImageArray.Length; i++)
            {
                m_ChlidImageArray[i].color = this.color;
            }
        }   

        if(m_PrevScale != transform.localScale)
        {
            m_PrevScale = transform.localScale;
            // Example: a size of 200 by 100 at a uniform scale of 2 becomes 100 by 50, which keeps
            // the same on-screen size. Only the x scale is used.
            rectTransform.sizeDelta = m_OriginalSize / m_PrevScale.x;
        }
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;

        Vector3 calcSize = rectTransform.sizeDelta;
        calcSize.x *= rectTransform.lossyScale.x;
        calcSize.y *= rectTransform.lossyScale.y;

        // Centres the box from the pivot, so a pivot of 0.5 draws it around the position.
        Gizmos.DrawWireCube(new Vector2()
        {
            x = transform.position.x + ((0.5f - rectTransform.pivot.x) * calcSize.x)
            , y = transform.position.y + ((0.5f - rectTransform.pivot.y) * calcSize.y)
        }, calcSize);
    }
}
