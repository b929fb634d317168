/*
 * Calls the callback given to Init with the other object whenever an active, enabled 2D collider
 * with the configured tag enters this trigger.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour {
  public delegate void OnTriggerEvent(GameObject targetObject);

  public string targetTagName;

  private OnTriggerEvent m_CallbackFunction;

  private GameObject m_TargetObject;

  public void Init(OnTriggerEvent newCallbackFunction) {
    m_CallbackFunction = newCallbackFunction;
  }

  private void OnTriggerEnter2D(Collider2D other) {
    if( other.CompareTag(targetTagName) && other.isActiveAndEnabled ) {
      m_TargetObject = other.gameObject;
      // Before Init, the target is recorded but no callback runs.
      if( m_CallbackFunction != null ) {
        m_CallbackFunction(m_TargetObject);
      }
    }
  }
}
