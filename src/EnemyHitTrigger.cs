/*
 * Sends a fixed hit to the EnemyObject on or above each enabled collider entering this 2D trigger.
 */
using UnityEngine;

public class EnemyHitTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.isActiveAndEnabled) return;

        // Also matches colliders on the enemy's child objects.
        var enemy = other.GetComponentInParent<EnemyObject>();
        if (enemy != null)
        {
            enemy.OnHit(new HitInfo(1000, transform.position, Vector3.zero, 1.0f));
        }
    }
}
