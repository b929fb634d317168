/*
 * Component whose Start and Update bodies are both empty.
 */
using UnityEngine;

public class CommunicationText : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
