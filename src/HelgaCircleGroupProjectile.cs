/*
 * Flies a pooled ring of child projectiles. Fire places the group, builds its children in spokes
 * around it and starts it small. Update spins, moves and grows it until its lifetime ends or it
 * passes the bottom limit, then launches every child outward and detaches it. The group's animator
 * stays paused until then, and its animation ends by calling OnDeactive.
 */
using UnityEngine;

public class HelgaCircleGroupProjectile : MonoBehaviour
{
    public float rotationSpeed = 120;

    public int childCountAtLine = 7;
    public float childAngleOffset = -20;
    public float circleRadius = 1.2f;
    public float childPositionGap = 0.15f;

    public Vector3 startScale = new Vector3(0.1f, 0.1f, 1);
    public float scaleUpSpeed = 3;

    public AudioClip spreadClip;
    public Animator animator;


    private HelgaCircleGroupProjectiles m_Projectiles;
    private bool m_IsInMove;

    private float m_LifeTime;

    private float m_GroupSpeed;
    private float m_ChildSpeed;

    private float m_ButtomLimit;

    private Vector3 m_Direction;

    public void Fire(Vector3 startPosition, float groupSpeed, float childSpeed, float lifeTime, int lineCount, float fireAngle, HelgaCircleGroupProjectiles projectiles)
    {
        transform.position = startPosition;
        m_Direction = Utils.AngleToDirection(fireAngle);

        m_LifeTime = lifeTime;
        m_GroupSpeed = groupSpeed;
        m_ChildSpeed = childSpeed;
        m_Projectiles = projectiles;

        // The bottom cutoff y is read from the manager once, at fire time.
        m_ButtomLimit = m_Projectiles.buttomMoveLimit.position.y;

        MakeChilds(lineCount);

        m_IsInMove = true;

        // The animator is held at speed 0 until the spread, when Update restarts it from its first
        // frame.
        animator.speed = 0;

        transform.localScale = startScale;
    }

    private void DettachChilds()
    {
        // 부모를 바꾸면 index가 변하므로
        // 거꾸로 순회해서 Index에 의존하지 않도록
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            Transform child = transform.GetChild(i);
            child.SetParent(transform.parent);
            child.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// 원 탄막의 주체는 부모가 아닌 자식들이므로 자식에서만 충돌이 일어나면됨.
    /// </summary>
    /// <param name="lineCount"></param>
    private void MakeChilds(int lineCount)
    {
        Vector3 position = Vector3.zero;
        float angle = 0;
        // lineCount spokes at equal angles; with 12 lines the step is 2π/12, i.e. 30 degrees.
        float minAngle = 2 * Mathf.PI / lineCount;
        
        for (int i = 0; i < lineCount; ++i)
        {
            for (int count = 0; count < childCountAtLine; ++count)
            {
                GameObject child = m_Projectiles.InstanceChildObject();

                // Each spoke's children step inward from circleRadius; with the defaults the 7
                // radii are 1.2, 1.05, 0.9, 0.75, 0.6, 0.45 and 0.3.
                float r = circleRadius - count * childPositionGap;

                // Sin for x and cos for y put angle 0 straight up and the later spokes clockwise
                // from it.
                position.x = Mathf.Sin(angle) * r;
                position.y = Mathf.Cos(angle) * r;

                Projectile projectile = child.GetComponent<Projectile>();
                projectile.Stop();
                projectile.SetDefauleScale();
                
                child.transform.localPosition = position;
                // worldPositionStays false keeps the localPosition set above as the offset from
                // the group centre.
                child.transform.SetParent(transform, false);
            }

            angle += minAngle;
        }
    }

    private void Update()
    {
        if (m_IsInMove)
        {
            transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
            transform.position += m_Direction * m_GroupSpeed * Time.deltaTime;

            // Grows from startScale to full size: from 0.1 at 3 per second it takes about 0.3 s,
            // then it clamps to exactly 1.
            if (transform.localScale.x < 1)
            {
                transform.localScale += Vector3.one * scaleUpSpeed * Time.deltaTime;
            }
            else
            {
                transform.localScale = Vector3.one;
            }

            m_LifeTime -= Time.deltaTime;
            if (m_LifeTime < 0 || transform.position.y < m_ButtomLimit)
            {
                m_IsInMove = false;

                for (int i = 0; i < transform.childCount; ++i)
                {
                    Transform trans = transform.GetChild(i);
                    // Each child flies along the centre-to-child angle plus childAngleOffset, so
                    // with -20 it leaves 20 degrees off straight outward.
                    trans.GetComponent<Projectile>().Init(trans.position, Utils.CalAngleDegree(transform.position, trans.position) + childAngleOffset, m_ChildSpeed, 0, true, 0);
                }

                // Children are launched before they are detached, so their angles use the rotated
                // group positions.
                DettachChilds();

                animator.Play(0, 0, 0);
                animator.speed = 1;

                SoundManager.Instance.PlayEffect(spreadClip);
            }
        }
    }

    /// <summary>
    /// animation에서 호출
    /// </summary>
    public virtual void OnDeactive()
    {
        gameObject.SetActive(false);
    }
}
