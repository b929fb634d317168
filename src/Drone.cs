/*
 * Flies a pooled drone along an elliptical arc that starts where it was placed, dropping bombs on
 * a reload timer, then flies back to the player and retires itself. DroneController places the
 * object and then calls Init. Update then runs a state machine that moves from MoveCircle to
 * FollowPlayer to Idle, and UpdateFireTime spawns DroneBomb objects through the controller's pool.
 * OnDisable reports back to the controller so it can count how many drones are still alive.
 */
using UnityEngine;
using UnityEngine.UI;

public class Drone : SecondaryWeaponObject
{
    enum State
    {
        Idle,
        MoveCircle,
        FollowPlayer,
    }

    public GameObject      dromBombObject;
    public bool            useBombAtFollowPlayer = true;

    public float           moveRadiusX = 2f;
    public float           moveRadiusY = 3f;

    public float           moveStartDegree = -90f;
    public float           moveTotalDegree = 360f;
    public float           moveSpeedRadian = 0.9f;

    public float           moveSpeedToPlayer = 3f;        
    float                  m_ArrivedThreshold = 0.04f;

    int                    m_Damage;
    float                  m_ReloadSpeed;

    float                  m_CurrentRadian;
    /// <summary>
    /// Radians of arc still to travel, counting down from moveTotalDegree converted to radians.
    /// </summary>
    float                  m_TotalMoveRadian;    

    float                  m_FireTime;

    State                  m_CurrentState;
    GameObject             m_PlayerObject;
    /// <summary>
    /// Centre of the ellipse, fixed once in Init.
    /// </summary>
    Vector3                m_FarPoint = Vector3.zero;
    Vector3                m_CurrentPosition = Vector3.zero;

    DroneController        m_DronController;

    public void Init( int damage, float reloadSpeed, string weaponId, DroneController dronController )
    {   
        Init( weaponId );
        m_Damage = damage;
        m_ReloadSpeed = reloadSpeed;
        m_TotalMoveRadian = moveTotalDegree * Mathf.Deg2Rad;
        m_CurrentRadian = moveStartDegree * Mathf.Deg2Rad;
        m_FireTime = 0f;
        m_DronController = dronController;

        // 중심 점을 계산한다.
        m_FarPoint = transform.position;
        // Subtracting pi puts the centre opposite the start angle, so the first Update position
        // lands back on the spawn point. With the default of -90 degrees, cos gives 0 and sin
        // gives 1, so the centre sits moveRadiusY (3) units straight above the drone.
        m_FarPoint.x += Mathf.Cos( m_CurrentRadian - Mathf.PI ) * moveRadiusX;
        m_FarPoint.y += Mathf.Sin( m_CurrentRadian - Mathf.PI ) * moveRadiusY;

        m_CurrentState = State.MoveCircle;

        // The player reference survives pooled reuse and is looked up only while still unset.
        if ( m_PlayerObject == null )
        {
            m_PlayerObject = SceneSingleton<StageManager>.Instance.playerObject;
        }
    }

    void FireBomb()
    {
        GameObject obj = m_DronController.GetObject( dromBombObject.name );
        obj.transform.position = transform.position;
        obj.GetComponent<DroneBomb>().Init( m_Damage,  m_WeaponId );
        PlayExplosionSound();
    }

    void Update()
    {
        if ( m_CurrentState == State.MoveCircle )
        {
            UpdateFireTime();

            // The angle grows, so the drone travels counter-clockwise. At 0.9 rad/s a full 360
            // degrees (about 6.28 rad) takes roughly 7 seconds.
            m_TotalMoveRadian -= (moveSpeedRadian * Time.deltaTime);
            m_CurrentRadian += (moveSpeedRadian * Time.deltaTime);

            m_CurrentPosition.x = m_FarPoint.x + Mathf.Cos( m_CurrentRadian ) * moveRadiusX;
            m_CurrentPosition.y = m_FarPoint.y + Mathf.Sin( m_CurrentRadian ) * moveRadiusY;
            transform.position = m_CurrentPosition;

            if ( m_TotalMoveRadian <= 0f )
            {
                m_CurrentState = State.FollowPlayer;
            }
        }
        else if ( m_CurrentState == State.FollowPlayer )
        {
            if ( useBombAtFollowPlayer )
            {
                UpdateFireTime();
            }

            // Targets the player's current position every frame, so the drone chases a moving
            // player.
            transform.position = Vector3.MoveTowards( transform.position, m_PlayerObject.transform.position, moveSpeedToPlayer * Time.deltaTime );

            if ( Utils.IsArrived( transform.position, m_PlayerObject.transform.position, m_ArrivedThreshold ) )
            {
                m_CurrentState = State.Idle;
                // Idle has no Update branch, so the drone does nothing further after this.
                OnDeactive();
            }
        }
    }

    void OnDisable()
    {
        // Skips the callback for a drone disabled before Init gave it a controller.
        if ( m_DronController != null )
        {
            m_DronController.DeactivedDron();
        }
    }

    void UpdateFireTime()
    {
        m_FireTime += Time.deltaTime;
        if ( m_FireTime >= m_ReloadSpeed )
        {
            // Keeps the overshoot rather than resetting to zero, so the bomb rhythm doesn't drift.
            // At most one bomb drops per frame.
            m_FireTime -= m_ReloadSpeed;
            FireBomb();
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere( m_FarPoint, 0.1f );
    }
}
