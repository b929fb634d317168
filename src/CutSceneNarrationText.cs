/*
 * Lets SetText and FinishNarration be called from this object by forwarding them to the
 * CutSceneNarration that Awake finds on this object or a parent.
 */
using UnityEngine;

public class CutSceneNarrationText : MonoBehaviour
{
    private CutSceneNarration m_CutSceneNarration;

    void Awake()
    {
        m_CutSceneNarration = GetComponentInParent<CutSceneNarration>();
    }

    public void OnSetText()
    {
        m_CutSceneNarration.SetText();
    }

    public void OnFinishNarration()
    {
        m_CutSceneNarration.FinishNarration();
    }

}
