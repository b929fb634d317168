/*
 * Prepares a pooled trail sprite with a scale relative to its prefab scale, a random rotation and
 * a starting sorting order. It then schedules a possible sub-explosion and raises its sorting
 * order over time, and OnDisable cancels both scheduled calls.
 */
using UnityEngine;

public class TrailExplosion : MonoBehaviour
{
    private const float k_SubExplosionMaxTime = 0.5f;
    private const float k_SubExplosionRange = 0.1f;
    private const float k_SubExplosionShowRate = 0.4f;

    private SpriteRenderer m_SpriteRenderer;

    private Vector3 m_Scale;

    private void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        m_Scale = transform.localScale;
    }

    public void Init(float scale = 1f, int sortingOrder = 0)
    {
        CancelInvoke();
        transform.localScale = new Vector3(m_Scale.x * scale, m_Scale.y * scale, 1f);
        // Rotate adds to the current rotation, so a reused object keeps adding these random turns.
        transform.Rotate(0f, Random.value > 0.5f ? 180f : 0f, Random.Range(0f, 360f));

        Invoke("StartSubExplosion", Random.Range(0f, k_SubExplosionMaxTime));
        m_SpriteRenderer.sortingOrder = sortingOrder;
        // The order rises by one every 0.1 seconds, so the sprite draws over newer ones that start
        // lower.
        InvokeRepeating("IncreaseSortingOrder", k_SubExplosionRange, k_SubExplosionRange);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    public void OnDeactive()
    {
        gameObject.SetActive(false);
    }

    void IncreaseSortingOrder()
    {
        m_SpriteRenderer.sortingOrder++;
    }

    void StartSubExplosion()
    {
        // A 40% chance, placed within 0.1 units of the center.
        if(Random.value < k_SubExplosionShowRate)
            SceneSingleton<ExplosionManager>.Instance.StartSubExplosion(transform.position + (Vector3)Random.insideUnitCircle * k_SubExplosionRange);
    }
}
