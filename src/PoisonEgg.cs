/*
 * Drives one pooled poison egg. Init places it at its start point, stores the landing point and
 * fly time and finds the shared PoisonSpawner. OnFinishStart then moves the egg to the landing
 * point and schedules the Die trigger after the fly time. OnFinishDie asks the spawner for a
 * spread and a smoke at that spot before deactivating the egg.
 */
using UnityEngine;

public class PoisonEgg : MonoBehaviour
{
    public Transform bodyTransform;

    Animator m_Animator;
    SpriteRenderer m_SpriteRenderer;

    Vector3 m_TargetPosition;

    float m_FlyTime;

    /// <summary>
    /// Static, so all eggs share the spawner found from the parents of the first egg initialised.
    /// </summary>
    static PoisonSpawner m_PoisonSpawner;

    void Awake ()
    {
        m_Animator = GetComponent<Animator>();
        m_SpriteRenderer = bodyTransform.GetComponent<SpriteRenderer>();
    }

    void OnDisable ()
    {
        // Cancels a pending StartDie so that a reused egg does not die early.
        CancelInvoke ();        
    }

    public void Init ( Vector3 startPosition, Vector3 targetPosition, float flyTime )
    {
        CancelInvoke ();

        transform.position = startPosition;
        m_TargetPosition = targetPosition;

        m_FlyTime = flyTime;

        if ( m_PoisonSpawner == null )
        {
            m_PoisonSpawner = GetComponentInParent<PoisonSpawner>();
        }

        m_SpriteRenderer.sortingLayerName = "EnemyProjectile";
    }

	public void OnFinishStart ()
    {
        transform.position = m_TargetPosition;
        Invoke ( "StartDie", m_FlyTime );

        // Leaves the projectile layer on landing and sorts by height like the other ground
        // objects.
        m_SpriteRenderer.sortingLayerName = "Object";

        ChangeSortingOrder();
    }

    void StartDie ()
    {
        m_Animator.SetTrigger ( MetaData.k_Hash_Die );
    }

    public void OnDeactive ()
    {        
        gameObject.SetActive ( false );
    }

    public void OnFinishDie ()
    {
        if ( m_PoisonSpawner != null )
        {
            m_PoisonSpawner.StartPoisonEggSpread ( transform.position );
            m_PoisonSpawner.StartPoisonEggSmoke ( transform.position );
        }

        OnDeactive ();
    }

    void ChangeSortingOrder ()
    {
        m_SpriteRenderer.sortingOrder = ( int )( transform.position.y * -100.0F );
    }
}
