/*
 * Picks reversed or normal animator triggers for the elevator's appear and disappear, using the
 * reversed ones for stages Pascal2 and Hans2. It shows the emoticon object only for stage
 * Sachika_V2.
 */
using UnityEngine;

/// <summary>
/// 리절트 화면에서 엘리베이터를 제어합니다.
/// Personality에 따라 표시하는 아이콘이 다릅니다.
/// </summary>
public class GameResultElevatorController : MonoBehaviour
{
    /// <summary>
    /// Emoticon 오브젝트
    /// </summary>
    public GameObject emoticonObject;

    Animator m_Animator;
    bool m_IsReversPlay = false;

    // Use this for initialization
    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        // The stage id is read once in Awake, so the direction stays fixed for this instance.
        m_IsReversPlay = Global.Instance.stageId == "Pascal2" || Global.Instance.stageId == "Hans2";

        // A null emoticonObject is allowed.
        if (emoticonObject != null)
        {
            emoticonObject.SetActive(Global.Instance.stageId == "Sachika_V2");
        }
    }

    public void Appear()
    {
        if (m_IsReversPlay)
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Appear_Revers);
        }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Appear);
        }
    }

    public void Disappear()
    {
        if (m_IsReversPlay)
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Disappear_Revers);
        }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Disappear);
        }
    }
}
