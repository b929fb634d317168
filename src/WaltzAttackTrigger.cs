/*
 * Hits a BaseObject tagged Player, found on the entering collider or its parents, with a downward
 * HitInfo, and ignores everything else.
 */
using UnityEngine;

public class WaltzAttackTrigger : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        var player = other.GetComponentInParent<BaseObject>();
        if (player == null)
            return;

        if(player.CompareTag("Player")) // 플레이어한테도 Hit 사용한다
        {
            player.OnHit(new HitInfo(1000, transform.position, Vector3.down, 0));
        }
    }
}
