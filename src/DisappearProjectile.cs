/*
 * Runs a projectile that ends by animation after a delay. Init passes its lifeDistance argument to
 * Invoke as the seconds until StartDie and gives the base a life distance of 0, and StartDie only
 * sets the animator's die trigger. The body sprite captured in Awake is put back on disable, so a
 * pooled instance starts from that sprite again.
 */
using UnityEngine;

public class DisappearProjectile : Projectile
{
    private Animator m_Animator;

    private Sprite m_OriginalBodySprite;

    protected override void Awake()
    {
        base.Awake();
        m_Animator = GetComponent<Animator>();
        m_OriginalBodySprite = bodyTransform.GetComponent<SpriteRenderer>().sprite;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        bodyTransform.GetComponent<SpriteRenderer>().sprite = m_OriginalBodySprite;
    }
    public override void Init(Vector3 position, float angle, float speed, float rotationSpeed, bool invincible, float lifeDistance = 0.0f, bool isLookDirectionAtStart = false, bool isMoveRotateDirection = false)
    {
        base.Init(position, angle, speed, rotationSpeed, invincible, 0.0f, isLookDirectionAtStart, isMoveRotateDirection);
        Invoke("StartDie", lifeDistance);
    }

    protected override void StartDie()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Die);
    }
}
