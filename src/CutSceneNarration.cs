/*
 * Steps through an array of narration text ids. Init resets everything; it shows the next
 * indicator at once for an empty array, or fires the Idle trigger otherwise. SetText and
 * FinishNarration are reached through CutSceneNarrationText. OnNextButton accepts a tap only after
 * FinishNarration, then advances the index and either fires Active for the next line or asks
 * CutSceneManager for the next cut once past the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutSceneNarration : MonoBehaviour
{
    public Text narrationText;

    public GameObject indicator;

    private string[] m_NarrationArray;

    private int m_NarrationIndex = 0;

    public bool isAcceptTouch { get; set; }

    public Animator textAnimator;

    public void Init(string[] narrationArray)
    {
        m_NarrationArray = narrationArray;
        indicator.SetActive(false);
        isAcceptTouch = false;
        narrationText.text = string.Empty;
        m_NarrationIndex = 0;

        // With no ids, the first tap moves the index to 1, which is past the end, and goes
        // straight to the next cut.
        if (m_NarrationArray.Length == 0)
        {
            FinishNarration();
        }
        else
        {
            FirstNarration();
        }
    }

    void FirstNarration()
    {
        textAnimator.SetTrigger(MetaData.k_Hash_Idle);
    }

    void StartNarration()
    {
        textAnimator.SetTrigger(MetaData.k_Hash_Active);
    }

    public void SetText()
    {
        // Reads the id at the current index, so it expects the index to be inside the array.
        var textId = m_NarrationArray[m_NarrationIndex];
        narrationText.text = GameData.Instance.text[textId];
    }

    public void FinishNarration()
    {
        indicator.SetActive(true); // next button
        isAcceptTouch = true;
    }

    public void OnNextButton()
    {
        if (isAcceptTouch)
        {
            // Cleared first so that further taps are ignored until the next FinishNarration.
            isAcceptTouch = false;
            indicator.SetActive(false);

            // With two ids, the first tap moves 0 to 1 and fires Active; the second moves 1 to 2,
            // which is at least the length, and goes to the next cut.
            m_NarrationIndex++;
            if (m_NarrationIndex >= m_NarrationArray.Length)
            {
                // 대사없는 컷이 있는지에 대한 여부는 컷의 생각에 맡김
                SceneSingleton<CutSceneManager>.Instance.GoNextCutScene();
            }
            else
            {
                StartNarration();
            }
        }
    }
}
