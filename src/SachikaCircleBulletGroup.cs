/*
 * A projectile made of a spinning circle and a randomly spinning cross; when deactivated, it fires
 * four long bullets along the cross's arms. Init plays the appear animation and rolls the cross's
 * spin speed, and Update turns both parts while the projectile is live. StartDie only stops it and
 * starts the die animation. OnDeactive spawns the long bullets through the parent
 * ProjectileController, then runs the base deactivation.
 */
#pragma warning disable 0168

using UnityEngine;

public class SachikaCircleBulletGroup : Projectile
{
   
    public AudioClip explosionClip;
    
    public Transform circleTransform;
    public Transform crossBulletGroupTransform;
    public GameObject longBulletNameObject;
    public Transform longBulletUpTransform;
    public Transform longBulletDownTransform;
    public Transform longBulletLeftTransform;
    public Transform longBulletRightTransform;

    private ProjectileController m_ProjectileController;
    private Animator m_Animator;

    public float randomCrossRotateSpeedMin = -45.0f;
    public float randomCrossRotateSpeedMax = 45.0f;
    public float circleRotateSpeed = 90.0f;
    public float longBulletSpeed = 3.0f;
    
    private float m_RandomCrossBulletRotateSpeed;
    
    
    protected override void Awake()
    {
        base.Awake();
        
        m_Animator = GetComponent<Animator>();
    }
    
    public override void Init(Vector3 position, float angle, float speed, float rotationSpeed, 
        bool invincible, float lifeDistance = 0, bool isLookDirectionAtStart = false, bool isMoveRotateDirection = false) 
    {
        base.Init(position, angle, speed, rotationSpeed, invincible, lifeDistance, isLookDirectionAtStart, isMoveRotateDirection);
        
        if (m_ProjectileController == null)
        {
            // Looked up on the first Init and kept. OnDeactive uses it, so Init must run before
            // deactivation.
            m_ProjectileController = GetComponentInParent<ProjectileController>();
        }
        
        m_Animator.SetTrigger(MetaData.k_Hash_Appear);
       
        crossBulletGroupTransform.gameObject.SetActive(true);

        m_RandomCrossBulletRotateSpeed = Random.Range(randomCrossRotateSpeedMin, randomCrossRotateSpeedMax);
    }

    protected override void Update()
    {
        // Once StartDie clears m_IsLive, both the base update and the spinning stop, which leaves
        // the cross at its final angle.
        if (!m_IsLive) return;
        
        base.Update();

        circleTransform.Rotate(Vector3.forward, circleRotateSpeed * Time.deltaTime);
        crossBulletGroupTransform.Rotate(Vector3.forward, m_RandomCrossBulletRotateSpeed * Time.deltaTime);
    }

    protected override void StartDie()
    {
        // Does not call the base StartDie; it only stops updates and triggers the die animation.
        m_IsLive = false;
        m_Animator.SetTrigger(MetaData.k_Hash_Die);
    }
    
    public override void OnDeactive()
    {
        // The cross's current z angle sets the bullet headings. At 30 degrees, the right, up, left
        // and down bullets travel at 30, 120, 210 and -60 degrees.
        var slaveZAngle = crossBulletGroupTransform.localEulerAngles.z;
        
        m_ProjectileController.StartProjectile(longBulletNameObject.name, longBulletUpTransform.position, 
            slaveZAngle + 90.0f, longBulletSpeed, 0);
        m_ProjectileController.StartProjectile(longBulletNameObject.name, longBulletDownTransform.position, 
            slaveZAngle - 90.0f, longBulletSpeed, 0);
        m_ProjectileController.StartProjectile(longBulletNameObject.name, longBulletLeftTransform.position, 
            slaveZAngle + 180.0f, longBulletSpeed, 0);
        m_ProjectileController.StartProjectile(longBulletNameObject.name, longBulletRightTransform.position, 
            slaveZAngle, longBulletSpeed, 0);

        SoundManager.Instance.PlayEffect(explosionClip);
       
        base.OnDeactive();
    }
}
