/*
 * A tower that, while active, shows its active sprite and an effect object, and hits anything
 * tagged Player on physical contact with a 1000-damage hit. Activation plays a random clip and
 * calls itself again after a random delay, which replays a clip each time. Deactivation cancels
 * that loop, restores the sprite captured in Awake and hides the effect.
 */
using UnityEngine;

public class ElectricTower : BaseObject
{
    private const float k_MinEffectDelay = 0.5f;
    private const float k_MaxEffectDelay = 5f;

    public Sprite activeSprite;
    public Transform bodyTransform;
    public GameObject electricEffectObject;

    public AudioClip[] electricpClips;

    private SpriteRenderer m_SpriteRenderer;
    private SpriteRenderer m_ElectricEffectSpriteRenderer;
    private Sprite m_NormalSprite;
    private bool m_IsActive;

    protected override void Awake()
    {
        m_SpriteRenderer = bodyTransform.GetComponent<SpriteRenderer>();

        m_NormalSprite = m_SpriteRenderer.sprite;

        m_ElectricEffectSpriteRenderer = electricEffectObject.GetComponent<SpriteRenderer>();

        ChangeSortingOrder();

        invincible = true;
    }

    public override void Init()
    {
        base.Init();

        SetDeactiveElectricity();
    }

    public void SetActiveElectricity()
    {
        m_IsActive = true;
        m_SpriteRenderer.sprite = activeSprite;
        electricEffectObject.SetActive(true);
        // The float overload of Random.Range picks any delay from 0.5 to 5 seconds, so sparks and
        // their clips come at uneven intervals.
        Invoke("SetActiveElectricity", Random.Range(k_MinEffectDelay, k_MaxEffectDelay));

        // Random.Range with int bounds excludes the maximum, so the index stays below Length.
        SoundManager.Instance.PlayEffect3(electricpClips[Random.Range(0, electricpClips.Length)]);
    }

    public void SetDeactiveElectricity()
    {
        m_IsActive = false;
        m_SpriteRenderer.sprite = m_NormalSprite;
        electricEffectObject.SetActive(false);
        CancelInvoke("SetActiveElectricity");
    }

    private void ChangeSortingOrder()
    {
        m_SpriteRenderer.sortingOrder = (int)(transform.position.y * -100f);
        // The effect copies the body's order so both layers sort as one; the order is -100 times
        // y, so y 2 gives -200.
        m_ElectricEffectSpriteRenderer.sortingOrder = m_SpriteRenderer.sortingOrder;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (m_IsActive && coll.gameObject.CompareTag("Player"))
        {
            // The hit goes to the nearest BaseObject above the colliding object, not to the
            // collider's own object.
            BaseObject baseObject = coll.gameObject.GetComponentInParent<BaseObject>();

            HitInfo info = new HitInfo(1000, transform.position);
            baseObject.OnHit(info);
        }
    }
    
    /// <summary>
    /// Stay sends the same hit again on each physics step that contact lasts, so standing against
    /// an active tower keeps dealing damage.
    /// </summary>
    private void OnCollisionStay2D(Collision2D coll)
    {
        if (m_IsActive && coll.gameObject.CompareTag("Player"))
        {
            BaseObject baseObject = coll.gameObject.GetComponentInParent<BaseObject>();

            HitInfo info = new HitInfo(1000, transform.position);
            baseObject.OnHit(info);
        }
    }
}
