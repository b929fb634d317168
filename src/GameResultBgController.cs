/*
 * Scrolls a column of background sprites without end. Awake places each child one sprite height
 * past the one before it, in the opposite direction for the reversed stages. Update moves the
 * parent every frame and snaps it back by two sprite heights once it passes that limit.
 */
using UnityEngine;


public class GameResultBgController : MonoBehaviour
{
    private Bounds m_SpriteBounds;
    private float m_ReversValue;
    private float m_MoveLimit;

    private float m_Speed = 10.0f;

    void Awake()
    {
        // 스테이지 Pascal2, Hans2는 배경 이미지 방향이 간파스/도슈 스테이지하고 반대임

        m_ReversValue = (Global.Instance.stageId == "Pascal2" || Global.Instance.stageId == "Hans2")? -1.0f : 1.0f;
        m_SpriteBounds = transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.bounds;

        for (int i = 1; i < transform.childCount; i++)
        {
            Vector3 position = transform.GetChild(i - 1).transform.localPosition;
            position.y -= m_SpriteBounds.size.y * m_ReversValue;
            transform.GetChild(i).transform.localPosition = position;
        }

        if (m_ReversValue < 0.0f)
        {
            m_Speed = -m_Speed;
        }
        m_MoveLimit = m_SpriteBounds.size.y * 2.0f;
    }

    void Update()
    {
        transform.Translate(0, m_Speed * Time.deltaTime, 0);

        // BG objects are three children. Therefore, position should be changed when reached limit.

        if ((m_ReversValue > 0.0f && m_MoveLimit < transform.position.y) || (m_ReversValue < 0.0f && -m_MoveLimit > transform.position.y))
        {
            Vector3 position = transform.position;
            // Example: a sprite height of 4 gives a limit of 8. Moving up at 10 per second, y
            // passes 8 and drops back by 8, to near 0.
            position.y -= m_MoveLimit * m_ReversValue;
            transform.position = position;
        }
    }
}
