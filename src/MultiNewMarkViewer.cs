/*
 * Shows the new mark when the base mark type or any additional type has something new; the extra
 * types are checked only when the base one has none. It drives the target object, or else the
 * image and text found in Awake, as the base viewer does.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiNewMarkViewer : NewMarkViewer
{
    public NewMarkManager.NewIconMarkType[] additionalMarkTypeArray;

    public override void Refresh()
    {
        bool isNew = NewMarkManager.Instance.HasNew(markType);

        if (!isNew)
        {
            for (int i = 0; i < additionalMarkTypeArray.Length; ++i)
            {
                if (NewMarkManager.Instance.HasNew(additionalMarkTypeArray[i]))
                {
                    isNew = true;
                    break;
                }
            }
        }
        if(newMarkTarget)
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
