/*
 * Pooled explosion that moves to a point on Init and sorts by height, then hits any active
 * collider tagged Player or Bomb that it touches with strength 1000 from its centre.
 */
using UnityEngine;

public class StickBombExplosion : MonoBehaviour
{
    SpriteRenderer m_SpriteRenderer;

    void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Init ( Vector3 position )
    {
        transform.position = position;
        ChangeSortingOrder();
    }

    public void OnDeactive ()
    {
        gameObject.SetActive ( false );
    }

    void OnTriggerEnter2D ( Collider2D other )
    {
        if ( other.isActiveAndEnabled )
        {
            if ( other.CompareTag ( "Player" ) || other.CompareTag ( "Bomb" ) )
            {
                // The BaseObject is looked up in the parents, so a child collider still reaches
                // its owner; colliders without one are ignored.
                BaseObject movingObject = other.GetComponentInParent<BaseObject>();

                if ( movingObject != null )
                {
                    movingObject.OnHit ( new HitInfo( 1000, transform.position ) );
                }
            }
        }
    }

    void ChangeSortingOrder ()
    {
        m_SpriteRenderer.sortingOrder = ( int )( transform.position.y * -100.0F );
    }
}
