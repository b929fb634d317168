/*
 * Hides its own game object as soon as it awakes.
 */
using UnityEngine;

public class CheatActiver : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
