using UnityEngine;

/// <summary>
/// Rotoers(Large)에서 사용하는 공을 발사하는 포탑
/// </summary>
public class RotoersBallSpawner : MonoBehaviour
{
    public ObjectPool objectPool;
    public GameObject rotoersBallProjectileObject;
    public Transform ballStartPosition;

    private float m_Speed;
    private int m_BounceCount;

    /// <summary>
    /// One ball is fired per entry, each with a random jitter of ±randomAngleOffset degrees, so the
    /// number of cannons comes from this array.
    /// </summary>
    public float[] startAngleArray = new float[] { -120f, -60f }; // 각각의 캐논이 시작하는 시작 앵글
    public float randomAngleOffset = 10f; // 랜덤한 앵글 오프셋

    //======= External Method

    public void Init(float speed, int bounceCount)
    {
        m_Speed = speed;
        m_BounceCount = bounceCount;
    }

    /// <summary>
    /// Init must be called first, or the balls get speed 0 and a bounce limit of 0.
    /// </summary>
    public void StartFire()
    {
        for (int i = 0; i < startAngleArray.Length; i++)
        {
            GameObject go = objectPool.GetObjectForType(rotoersBallProjectileObject.name);
            RotoersBallProjectile projectile = go.GetComponent<RotoersBallProjectile>();
            projectile.Init(ballStartPosition.position, m_Speed, startAngleArray[i] + Random.Range(-randomAngleOffset, randomAngleOffset), m_BounceCount);
        }
    }

    public void StopFire()
    {
        //Everything is manage auto
    }
}
