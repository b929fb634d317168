using UnityEngine;

/// <summary>
/// 보스 본체 - 뚱뚱이 포
/// 보스 몸과 충돌 시 공격 처리
/// </summary>
public class BiggyPoBody : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares one reference and the last body to wake overwrites it for
    /// all others.
    /// </summary>
    private static EnemyObject m_EnemyObject;
    private static Player m_Player;

    private void Awake()
    {
        m_EnemyObject = GetComponentInParent<EnemyObject>();
    }
    // 부딫혔을 떄(일반 프리팹)
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (m_Player == null)
        {
            // Player is looked up lazily on the first collision and then kept in the shared
            // static.
            m_Player = SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>();
        }
        if (coll.gameObject.CompareTag("Player"))
        {
            if (m_EnemyObject.IsDead() == false)
            {
                m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.zero, 10));
            }
        }
    }
}
