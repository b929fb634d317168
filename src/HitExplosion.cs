/*
 * A hit effect whose scale and sorting order are set on each use by Init, which also plays the hit
 * sound. OnStartNextExplosion chains a trail explosion at scale 1.8, drawn one sorting order above
 * this effect.
 */
using UnityEngine;

public class HitExplosion : MonoBehaviour
{
    const float k_HitTrailExplosionScale = 1.8f;

    public AudioClip hitClip;

    SpriteRenderer m_SpriteRenderer;
    Vector3 m_Scale;

    void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        // The prefab scale is captured once, so repeated Init calls scale from it instead of
        // compounding, e.g. 2 then 2 stays 2x, not 4x.
        m_Scale = transform.localScale;
    }

    public void Init(float scale = 1f, int sortingOrder = 0)
    {
        transform.localScale = new Vector3(m_Scale.x * scale, m_Scale.y * scale, 1f);
        m_SpriteRenderer.sortingOrder = sortingOrder;
        SoundManager.Instance.PlayEffect(hitClip);
    }

    public void OnDeactive()
    {
        gameObject.SetActive(false);
    }

    void OnStartNextExplosion()
    {
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(transform.position, k_HitTrailExplosionScale, m_SpriteRenderer.sortingOrder + 1);
    }
}
