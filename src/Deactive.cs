/*
 * Provides calls that deactivate this object, its parent, or each of its direct children.
 */
using UnityEngine;

public class Deactive : MonoBehaviour 
{
    public void OnDeactive()
    {
        gameObject.SetActive(false);
    }
    public void OnParentDeactive()
    {
        transform.parent.transform.gameObject.SetActive(false);
    }
	public void OnChildDeactive()
	{
		// childCount counts direct children only.
		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
}
