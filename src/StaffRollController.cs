using UnityEngine;

/// <summary>
/// Shows each child object as one credits page in turn, then shows the title when the last page
/// finishes.
/// </summary>
public class StaffRollController : MonoBehaviour
{
    Animator m_Animator;

    int m_CurrentPage = 0;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    /// <summary>
    /// 초기화합니다.
    /// </summary>
    public void Init()
    {
        // All pages are hidden here; StartPageAnimation shows the current one.
        for (int i = 0 ; i < transform.childCount ; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        m_CurrentPage = 0;
    }

    /// <summary>
    /// 현재 페이지에 맞는 애니메이션을 실행시킵니다.
    /// </summary>
    public void StartPageAnimation()
    {
        transform.GetChild(m_CurrentPage).gameObject.SetActive(true);
        m_Animator.SetTrigger(MetaData.k_Hash_Active);
    }

    /// <summary>
    /// 애니메이션이 끝났을 경우 다표시를 지우고 다음 페이지를 표시합니다.
    /// 모든 페이지가 표시되었으면 타이틀화면을 표시합니다.
    /// </summary>
    public void FinishPageAnimation()
    {
        // Expected to be called when a page's animation finishes; it hides the current page and
        // moves to the next.
        transform.GetChild(m_CurrentPage).gameObject.SetActive(false);
        ++m_CurrentPage;

        // After the last child page, the title coroutine starts on this object, which therefore
        // has to stay active.
        if (m_CurrentPage >= transform.childCount)
        {
            StartCoroutine(SceneSingleton<StaffRollManager>.Instance.DisplayTitle());
        }
        else
        {
            StartPageAnimation();
        }
    }
}
