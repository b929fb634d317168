using UnityEngine;

/// <summary>
/// Receives the trigger hits that a TriggerDelegator on another collider forwards.
/// </summary>
public interface ITriggerReceiver
{
    void OnTriggerEnter2D(Collider2D other);
}
