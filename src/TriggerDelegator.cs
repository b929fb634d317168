/*
 * Forwards 2D trigger entries on this object to an ITriggerReceiver, taken from receiver itself or
 * found on its GameObject in Start. Triggers that arrive before Start, or when no receiver is
 * found, are ignored.
 */
using UnityEngine;

public class TriggerDelegator : MonoBehaviour
{
    public Component receiver;

    private ITriggerReceiver m_TriggerReceiver;

    void Start()
    {
        if (receiver != null)
        {
            m_TriggerReceiver = receiver as ITriggerReceiver;

            if (m_TriggerReceiver == null)
            {
                m_TriggerReceiver = receiver.gameObject.GetComponent<ITriggerReceiver>();
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (m_TriggerReceiver != null)
        {
            m_TriggerReceiver.OnTriggerEnter2D(other);
        }
    }
}
