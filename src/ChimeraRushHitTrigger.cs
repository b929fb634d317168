using UnityEngine;

// 공격3 돌진 시 플레이어와의 충돌을 처리하기 위해 별도의 트리거 오브젝트에 붙이는 스크립트.
public class ChimeraRushHitTrigger : MonoBehaviour
{
    public Chimera chimera;

    public void OnTriggerEnter2D(Collider2D other)
    {
        // 플레이어에 부딪혔다면
        if (other.CompareTag("Player"))
        {
            // The boss checks the state itself, so touches outside an active rush are ignored.
            chimera.OnAttack3HitToPlayer();
        }
    }
}
