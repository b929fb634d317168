/*
 * Deactivates the assigned target object when OnDeactive is called.
 */
using UnityEngine;

public class DeactiveTarget : MonoBehaviour 
{
    public GameObject target;

    public void OnDeactive()
    {
        target.SetActive(false);
    }
}
