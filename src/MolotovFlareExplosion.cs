/*
 * Runs a group of flare areas that damage targets inside them again and again. One flare set up
 * with InitAsBig becomes the leader: it holds the list of every flare, itself included, runs the
 * timers, and pushes color, bomb id and collider state to the others. The other flares, set up
 * with plain Init, only deal damage on contact. The leader first enables a separate first-damage
 * trigger, then switches over to the flare colliders. After the duration it fades the group and
 * deactivates it.
 */
using UnityEngine;

public class MolotovFlareExplosion : MonoBehaviour
{

    [Header("Only Big Flare Use, under 2 item")]
    public CircleCollider2D firstDamageCollider;
    public ExplosionHitTrigger firstDamageHitTrigger;
    public string[] targetTagArray;

    private int m_ContinousDamage;
    private int m_BombId;
    private string m_WeaponId;
    private bool m_IsBigExplosion;
    private float m_Duration;
    private float m_DamageGapTime;
    private float m_OriginalDamageGapTime;

    private int m_FlareIndex;
    private MolotovFlareExplosion[] m_FlareList;

    private SpriteRenderer m_SpriteRenderer;
    private CircleCollider2D m_Collider;

    private void Awake()
    {
        m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        m_Collider = gameObject.GetComponent<CircleCollider2D>();
    }

    public void InitAsBig(int firstDamage, int continuousDamage, int bombId, string weaponId, int totalCount, float duration, float damageGapTime)
    {
        Init(continuousDamage, bombId, weaponId);

        m_OriginalDamageGapTime = damageGapTime;
        m_Duration = duration;
        // Sized for the leader plus totalCount flares added through AddFlareFriend; the leader
        // takes slot 0 below.
        m_FlareList = new MolotovFlareExplosion[totalCount + 1];
        m_IsBigExplosion = true;
        m_FlareIndex = 0;
        // With the gap timer starting at zero, the first bomb-id change and collider switch come
        // after one full damageGapTime.
        m_DamageGapTime = 0;
        AddFlareFriend(this);

        firstDamageHitTrigger.Init(firstDamage, bombId, weaponId, targetTagArray);

        firstDamageCollider.enabled = true;
    }

    public void AddFlareFriend(MolotovFlareExplosion flare)
    {
        m_FlareList[m_FlareIndex++] = flare;
    }

    public void Init(int damage, int bombId, string weaponId)
    {
        m_IsBigExplosion = false;
        m_ContinousDamage = damage;
        m_BombId = bombId;
        m_WeaponId = weaponId;
        SetColor(Color.white);
        Utils.SetSortingOrder(m_SpriteRenderer);
    }

    public void SetColor(Color color)
    {
        m_SpriteRenderer.color = color;
    }

    public void DeActive()
    {
        gameObject.SetActive(false);
        SetColliderEnable(false);
    }

    private void OnDisable()
    {
        SetColliderEnable(false);
    }

    public void SetNewBombId(int newBombId)
    {
        m_BombId = newBombId;
    }

    public void SetColliderEnable(bool enable)
    {
        m_Collider.enabled = enable;
    }

    private void Update()
    {
        if (m_IsBigExplosion == false)
            return;

        m_Duration -= Time.deltaTime;
        if (m_Duration <= 0)
        {
            var color = m_SpriteRenderer.color;
            // Alpha drops by one per second, so a fully opaque group fades in about a second. The
            // new color is written to every flare, the leader included, so the next frame reads
            // the lowered alpha.
            color.a -= Time.deltaTime;
            if (color.a <= 0)
            {
                for (int i = 0; i < m_FlareList.Length; i++)
                {
                    m_FlareList[i].DeActive();
                }
            }
            else
            {
                for (int i = 0; i < m_FlareList.Length; i++)
                {
                    m_FlareList[i].SetColor(color);
                }
            }

        }
        else
        {
            m_DamageGapTime += Time.deltaTime;
            if(m_DamageGapTime > m_OriginalDamageGapTime)
            {
                m_DamageGapTime = 0;
                // BaseObject refuses an id it has already taken for this weapon class. Each gap, a
                // fresh id from the shared WeaponManager.primaryBombId counter lets every flare
                // damage the same targets again. An id of -1 is left unchanged.
                if(m_BombId != -1)
                {
                    WeaponManager.primaryBombId++;
                    var newBombId = WeaponManager.primaryBombId;
                    for (int i = 0; i < m_FlareList.Length; i++)
                    {
                        m_FlareList[i].SetNewBombId(newBombId);
                    }
                }

                // The leader's own collider stays off until the first gap tick, so the handover
                // from the first-damage trigger to the flare colliders happens then.
                if (m_Collider.enabled == false)
                {
                    firstDamageCollider.enabled = false;
                    for (int i = 0; i < m_FlareList.Length; i++)
                    {
                        m_FlareList[i].SetColliderEnable(true);
                    }
                }
                    
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.isActiveAndEnabled)
        {
            // A null or empty tag array accepts every tag.
            var isInTarget = targetTagArray == null || targetTagArray.Length == 0;
            if(isInTarget == false)
            {
                for (int i = 0; i < targetTagArray.Length; i++)
                {
                    if (collision.CompareTag(targetTagArray[i]))
                    {
                        isInTarget = true;
                        break;
                    }
                }
            }

            if (isInTarget)
            {
                var baseObject = collision.GetComponentInParent<BaseObject>();
                if (baseObject != null)
                {
                    // Hits from the leader report speed 2 and hits from other flares report 0;
                    // both are marked continuous.
                    if( m_IsBigExplosion)
                    {
                        baseObject.OnHit(new HitInfo(m_ContinousDamage, transform.position, Vector3.zero, 2f, m_BombId, m_WeaponId, true));
                    }
                    else
                    {
                        baseObject.OnHit(new HitInfo(m_ContinousDamage, transform.position, Vector3.zero, 0f, m_BombId, m_WeaponId, true));
                    }
                }
            }
        }
    }

    /// <summary>
    /// The hit is re-sent every physics step while the colliders overlap, and the bomb-id check in
    /// BaseObject limits damage to once per id.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        OnTriggerEnter2D(collision);
    }

}
