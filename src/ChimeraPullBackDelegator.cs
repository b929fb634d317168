using UnityEngine;

// 키메라 자체 위치에는 Collider2D를 달고 싶지 않아 별도의 오브젝트로 만든 충돌 스크립트.
public class ChimeraPullBackDelegator : MonoBehaviour
{
    /// <summary>
    /// Forwards contact to the boss so pull-back and horn damage share one rule.
    /// </summary>
    public Chimera chimera;

    private void OnCollisionEnter2D(Collision2D coll)
    {
        chimera.CollisionToPlayer(coll);
    }
}
