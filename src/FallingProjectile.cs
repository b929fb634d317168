/*
 * Makes one pooled projectile that drops onto a target point and hurts tagged objects only after
 * landing. StartFalling places it fallingHeight above the target, puts its paired ground object on
 * the target and disables its colliders; Update moves it down each frame, snaps it onto the target
 * when it passes it, then enables colliders, switches the animator to Active and plays the landing
 * sound. Deactivating the projectile also hides its ground object.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class FallingProjectile : BaseObject
{
    public    AudioClip landClip;
    public    string            targetTagName = "Player";
    public    SpriteRenderer    sprite;
    GameObject        m_GroundObject;

    Collider2D[]                    colliderArray;
    protected bool     m_IsInFalling = true;
    protected float    m_FallingHeight;
    protected Vector3  m_TargetPosition;
    Vector3                         m_FallingSpeed;
    Animator                        m_Animator;

    protected override void Awake()
    {
        base.Awake();
        m_Animator      = gameObject.GetComponent<Animator>();
        colliderArray    = gameObject.GetComponents<Collider2D>();
    }

    public void StartFalling(Vector3 targetPos, float fallingHeight, float fallingSpeed, GameObject groundObject)
    {
        // The ground object is stored so OnDeactive and OnDeactiveGroudObject can hide it later.
        m_GroundObject                  = groundObject;
        m_GroundObject.transform.position   = targetPos;
        m_TargetPosition                  = targetPos;
        Vector3 position                    = targetPos;
        position.y                          += fallingHeight;
        m_FallingSpeed                      = Vector3.zero;
        // Speed is units per second downward; a height of 7 at speed 8 lands after about 0.875
        // seconds.
        m_FallingSpeed.y                    = -fallingSpeed;
        transform.position                  = position;
        m_IsInFalling                       = true;
        m_FallingHeight                     = fallingHeight;
        m_Animator.SetTrigger(MetaData.k_Hash_Idle);
        m_Animator.playbackTime             = 0;
        // Sorting follows the landing y, so lower targets draw in front; for example y 2.5 gives
        // order -250.
        sprite.sortingOrder                 = (int)(targetPos.y * -100);


        // Colliders stay off during the fall so nothing is hit before landing.
        SetEnableColliders(false);
    }

    void SetEnableColliders(bool enable)
    {
        for(int i = 0; i < colliderArray.Length; ++i)
        {
            colliderArray[i].enabled = enable;
        }
    }

    protected virtual void Update()
    {
        if (m_IsInFalling == false)
            return;

        transform.Translate(m_FallingSpeed * Time.deltaTime);

        // Snapping to the target removes any overshoot from the last frame's step.
        if (transform.position.y <= m_TargetPosition.y)
        {
            transform.position = m_TargetPosition;
            m_IsInFalling = false;
            SetEnableColliders(true);
            m_Animator.SetTrigger(MetaData.k_Hash_Active);
            Landed();
        }
    }


    protected virtual void Landed()
    {
        SoundManager.Instance.PlayEffectNoOverlap(landClip, 0.5f);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Touches are ignored until landing.
        if (m_IsInFalling)
            return;
        if ((other.isActiveAndEnabled) && (targetTagName != string.Empty) && (other.CompareTag(targetTagName)))
        {
            BaseObject triggeredObject = other.GetComponentInParent<BaseObject>();

            if (triggeredObject != null)
            {
                // A landed projectile deals 1000 damage to the first BaseObject found on or above
                // the touching collider's object.
                triggeredObject.OnHit(new HitInfo(1000, transform.position));
            }
        }
    }

    public override void OnDeactive()
    {
        base.OnDeactive();

        m_GroundObject.SetActive(false);
    }

    public void OnDeactiveColliers()
    {
        SetEnableColliders(false);
    }

    public void OnDeactiveGroudObject()
    {
        m_GroundObject.SetActive(false);
    }
}
