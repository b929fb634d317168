/*
 * Keeps a fixed pool of notice items under this panel and puts each new notice in a free item, or
 * reuses the oldest one when all are showing. Init must run before AddNotice; the first call
 * builds the pool and later calls only reset it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticePanel : MonoBehaviour
{
    public int noticeMaxCount = 5;

	[Space]
    public GameObject noticeItemPrefab;

    private NoticeItem[] m_ItemList;

    private int m_NoticeIndex;

    public void Init()
    {
        m_NoticeIndex = 0;
        if (m_ItemList == null)
        {
            m_ItemList = new NoticeItem[noticeMaxCount];
            for (int i = 0; i < noticeMaxCount; i++)
            {
                GameObject gameObject = Object.Instantiate(noticeItemPrefab);
                gameObject.transform.SetParent(base.transform, false);
                m_ItemList[i] = gameObject.GetComponent<NoticeItem>();
                m_ItemList[i].Init();
            }
            return;
        }
        for (int j = 0; j < noticeMaxCount; j++)
        {
            m_ItemList[j].Init();
        }
    }

    public void AddNotice(string str)
    {
        NoticeItem noticeItem = null;
        bool foundIdle = false;
        // An idle item wins, and if several are idle the last one in the array is used. Without
        // any idle item, the one with the lowest noticeIndex, the oldest, is chosen. Every item is
        // pushed down a row before the new text is set.
        for (int i = 0; i < noticeMaxCount; i++)
        {
            if (m_ItemList[i].currentState == NoticeItem.State.Idle)
            {
                noticeItem = m_ItemList[i];
                foundIdle = true;
            }
            if (!foundIdle && (noticeItem == null || noticeItem.noticeIndex > m_ItemList[i].noticeIndex))
            {
                noticeItem = m_ItemList[i];
            }
            m_ItemList[i].MoveDown();
        }
        // Pre-increment makes indexes start at 1 and grow, so a higher index means a newer notice.
        noticeItem.SetText(str, ++m_NoticeIndex);
    }
}
