/*
 * Each frame, copies the colour of the first Image in the hierarchy array onto all the others. The
 * three-value Color sets their alpha to one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChildColorMatcher : MonoBehaviour 
{
    private Image[] m_ChlidImageArray;
	
    void Awake()
    {
        m_ChlidImageArray = GetComponentsInChildren<Image>();
    }

    void Update()
    {
		if(m_ChlidImageArray.Length > 1)
		{
        var parent = new Color(m_ChlidImageArray[0].color.r, m_ChlidImageArray[0].color.g, m_ChlidImageArray[0].color.b);
			for(int i = 1; i < m_ChlidImageArray.Length; i++)
			{
				m_ChlidImageArray[i].color = parent;
			}
    }
	}
}
