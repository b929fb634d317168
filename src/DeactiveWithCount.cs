/*
 * Deactivates this object on the countForDeactive-th OnDeactive call since the last enable. A
 * count of zero or less deactivates it on the first call.
 */
using UnityEngine;

public class DeactiveWithCount : MonoBehaviour
{
    public int countForDeactive = 1;

    private int m_CountForDeactive = 0;

    public void OnEnable()
    {
        m_CountForDeactive = countForDeactive;
    }
    public void OnDeactive()
    {
        if ((--m_CountForDeactive) <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
