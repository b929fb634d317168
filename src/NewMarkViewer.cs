/*
 * Shows or hides a "new" mark for one mark type, either by toggling a target object or, when none
 * is set, the Image and Text on the same object. Each enable waits until Global exists and is
 * initialized, then refreshes once; Refresh can also be run from the context menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewMarkViewer : MonoBehaviour
{
    public NewMarkManager.NewIconMarkType markType;
    public GameObject newMarkTarget;

    protected Image m_NewMarkImage;
    protected Text m_NewMarkText;

    /// <summary>
    /// With a target set, the image and text are never looked up, so Refresh uses only the target.
    /// </summary>
    private void Awake()
    {
        if (newMarkTarget)
            return;
        
        m_NewMarkImage = gameObject.GetComponent<Image>();
        m_NewMarkText = gameObject.GetComponent<Text>();

        if (m_NewMarkImage)
        {
            // Hidden at once so the mark stays off until the first refresh decides.
            m_NewMarkImage.enabled = false;
        }
        if (m_NewMarkText)
        {
            m_NewMarkText.enabled = false;
        }
    }
    
    void OnEnable()
    {
        StartCoroutine(DelayRefresh());
    }

    IEnumerator DelayRefresh()
    {
        // Polls once per frame; a Refresh before initialization would read the manager too early.
        while(!Global.HasInstance ||!Global.Instance.isInitialized)
        {
            yield return new WaitForEndOfFrame();
        }

        Refresh();
    }
    
    [ContextMenu("refresh")]
    public virtual void Refresh()
    {
        bool isNew = NewMarkManager.Instance.HasNew(markType);
        if (newMarkTarget)
        {
            newMarkTarget.SetActive(isNew);
        }
        else
        {
            if (m_NewMarkImage)
            {
                m_NewMarkImage.enabled = isNew;
            }
            if (m_NewMarkText)
            {
                m_NewMarkText.enabled = isNew;
            }
        }
    }
}
