/*
 * Ink projectile that slows the player. It explodes into its Active animation when it touches the
 * target-tagged player, after calling SetPoison with the slow rate and time, or when the base
 * projectile's life distance runs out. A ProjectileBoundary hit just deactivates it. The
 * OnStartFollowCamera animation event then enlarges the splat and pins it to the screen, with
 * LateUpdate offsetting it by how far the camera has moved. StartDie is refused while it follows
 * the camera, or while it is activated with HP left.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class RotoersInkProjectile : Projectile
{
    public Animator animator;

    public float playerSlowRate = 0.5f;   // 플레이어 slow rate
    public float playerSlowTime = 5f;     // 플레이어 slow rate time

    public float explosionScaleRate = 1.5f;

    private Transform m_CameraTransform;
    private Vector3 m_OriginalPosition;
    private Vector3 m_CameraOriginalPosition;

    private Vector3 m_TargetPosition;

    private bool m_IsFollowCamera;
    private bool m_IsActived;

    //======= External Method

    public override void PostInit()
    {
        // Rebound on every reuse so that running out of distance explodes the ink.
        OnLifeDistanceDie = new LifeDistanceDieEvent(ExplosionInk); // 수명을 다했을 때 폭발한다.
        animator.SetTrigger(MetaData.k_Hash_Idle);

        m_IsFollowCamera = false;
        m_IsActived = false;

        SetDefauleScale();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_IsLive)
        {
            return;
        }

        if (other.isActiveAndEnabled && other.CompareTag(targetTagName))
        {
            Player player = other.GetComponentInParent<Player>();

            if (player != null)
            {
                player.SetPoison(playerSlowRate, playerSlowTime);
                ExplosionInk(null);
                return;
            }
        }

        if (other.CompareTag("ProjectileBoundary"))
        {
            OnDeactive();
            return;
        }
    }

    void LateUpdate()
    {
        if (!SceneSingleton<CameraManager>.hasInstance || !m_IsFollowCamera)
        {
            return;
        }
        
        m_TargetPosition = m_OriginalPosition;
        // Shifts the splat by the camera's movement since following began, so a camera move from y
        // 0 to 3 puts it 3 higher and it stays at the same screen spot.
        m_TargetPosition.y -= m_CameraOriginalPosition.y - m_CameraTransform.position.y;
        m_TargetPosition.x -= m_CameraOriginalPosition.x - m_CameraTransform.position.x;
        transform.position = m_TargetPosition;
    }

    protected override void StartDie()
    {
        // An exploded projectile whose HP is still above zero also ignores the death request.
        if ( m_IsFollowCamera || ( m_IsActived && (int)m_Hp > 0 ) ) // 카메라를 따라가게 되면 PlayerBullet에 맞아도 죽지 않게 된다.
        {
            return;
        }

        m_IsLive = false;
        animator.SetTrigger(MetaData.k_Hash_Die);
    }

    //======= Animation Event

    public void OnStartFollowCamera()
    {
        // Stops collision handling before pinning to the camera; the camera transform is looked up
        // once and cached.
        m_IsLive = false;
        m_IsFollowCamera = true;
        if (m_CameraTransform == null)
        {
            m_CameraTransform = SceneSingleton<CameraManager>.Instance.transform;
        }
        m_CameraOriginalPosition = m_CameraTransform.position;
        m_OriginalPosition = transform.position;

        Vector3 newScale = transform.localScale * explosionScaleRate;
        // z is reset to 1 so only x and y grow: with 1.5, a scale of (1,1,1) becomes (1.5,1.5,1).
        newScale.z = 1f;
        transform.localScale = newScale;
    }

    //======= Method

    /// <summary>
    /// 적 혹은 플레이어와 부딪히거나 혹은 Life Distance에 다다라 폭발
    /// </summary>
    private void ExplosionInk(Projectile projectile)
    {
        // Makes the explosion happen once, even if a touch and the life-distance event both
        // arrive.
        if (m_IsActived)
        {
            return;
        }

        m_IsLive = false;
        m_IsActived = true;
        animator.SetTrigger(MetaData.k_Hash_Active);
    }
}
