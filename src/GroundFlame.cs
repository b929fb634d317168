/*
 * Pooled ground fire that triggers its end animation after a random delay; OnDeactive then hides
 * it.
 */
using UnityEngine;

public class GroundFlame : MonoBehaviour
{
    public float maxLifeTime = 3f;

    Animator m_Animator;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    public void Init( Vector3 position )
    {
        CancelInvoke();
        // Cancelling first drops any timer left from a previous use. The new delay falls anywhere
        // between zero and maxLifeTime.
        Invoke( "Disappear", Random.Range( 0f, maxLifeTime ) );
        transform.position = position;
    }

    void Disappear()
    {
        m_Animator.SetTrigger( MetaData.k_Hash_Active );
    }

    public void OnDeactive()
    {
        gameObject.SetActive( false );
    }
}
