/*
 * Moves a pooled wave downward once OnStartMove is called, after Init has supplied speed and pool.
 * Every anfterImageDistance units of travel it shakes the camera, leaves an after-image from the
 * pool and may add a spark. After-images stay marked not live until the wave passes the lower
 * bound of the stage's player attack area, where they are all set live again and the wave
 * deactivates. Touching the player deals a downward hit.
 */
using System.Collections.Generic;
using UnityEngine;

// 키메라 공격5,2 단계의 파도 전기 장판 스크립트.
public class ChimeraVerticalWaveProjectile : MonoBehaviour
{
    public GameObject firstAfterImageNameObject;
    public GameObject afterImageNameObject;
    public GameObject sparkNameObject;
    public float sparkRate = 0.3f;
    public float anfterImageDistance = 3.3f;
    /// <summary>
    /// Holds the after-images from the current run; Init clears the list so a reused wave starts
    /// empty.
    /// </summary>
    private System.Collections.Generic.List<AutoDeactiveWithAlpha> m_AutoDeactiveList = new System.Collections.Generic.List<AutoDeactiveWithAlpha>();

    private ObjectPool m_ObjectPool;
    private float m_ElapsedMoveTime;
    private float m_Speed;
    private bool m_IsMove;
    private bool m_IsFirstAfterImage = false;

    public void Init(float speed, ObjectPool objectPool)
    {
        m_Speed = speed;
        m_IsMove = false;
        m_ObjectPool = objectPool;
        m_AutoDeactiveList.Clear();
    }

    public void OnStartMove()
    {
        m_IsMove = true;
        // Starting at the full distance makes the first after-image, using the first-image prefab,
        // appear on the first moving frame.
        m_ElapsedMoveTime = anfterImageDistance;
        m_IsFirstAfterImage = true;
    }

    private void Update()
    {
        if (m_IsMove == false) { return; }
        // 시간 계산.
        m_ElapsedMoveTime += m_Speed * Time.deltaTime;
        if (m_ElapsedMoveTime >= anfterImageDistance)
        {
            // 카메라 쉐이크.
            SceneSingleton<CameraManager>.Instance.Shake(0.2f, 0.1f, 0.017f, true);
            // Keeps the remainder so the spacing stays even; e.g. 3.5 travelled with spacing 3.3
            // carries 0.2 over.
            m_ElapsedMoveTime -= anfterImageDistance;
            AutoDeactiveWithAlpha afterImage;
            if (m_IsFirstAfterImage)
            {
                m_IsFirstAfterImage = false;
                // 잔상 퐁링으로 가져옴.
                afterImage = m_ObjectPool.GetObjectForType(firstAfterImageNameObject.name, this.transform.position).GetComponent<AutoDeactiveWithAlpha>();
            }
            else
            {
                // 잔상 퐁링으로 가져옴.
                afterImage = m_ObjectPool.GetObjectForType(afterImageNameObject.name, this.transform.position).GetComponent<AutoDeactiveWithAlpha>();
            }
            // Each after-image is marked not live while the wave travels; all are set live again
            // together at the bottom bound.
            afterImage.isLive = false;
            m_AutoDeactiveList.Add(afterImage);
            // Spark chance per after-image; 0.3 gives about 30 percent.
            if (sparkRate > Random.value)
            { m_ObjectPool.GetObjectForType(sparkNameObject.name, this.transform.position); }
        }
        // 직진.
        this.transform.Translate(0f, -m_Speed * Time.deltaTime, 0f);
        // 최대초과거리를 벗어나면 회수.
        if (transform.position.y <= SceneSingleton<StageManager>.Instance.playerAttackBounds.min.y)
        {
            // 회수 시 남긴 잔상들을 다시 Live로 설정하고 자신을 비활성화.
            foreach (AutoDeactiveWithAlpha afterImage in m_AutoDeactiveList)
            { afterImage.isLive = true; }
            this.gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.isActiveAndEnabled && other.CompareTag("Player"))
        {
            BaseObject baseobject = other.gameObject.GetComponentInParent<BaseObject>();
            if (baseobject != null)
            {
                // Knockback points straight down, with the wave's speed as the last value.
                baseobject.OnHit(new HitInfo(1000, transform.position, new Vector3(0, -1f), m_Speed));
            }
        }
    }
}
