/*
 * Slides a dropped item across the ground with drag while its body bounces in height, on top of
 * the inherited fade-out. The outer transform holds the ground position and drives sorting, while
 * bodyTransform's local y holds the height above the ground. Init(position, ...) calls the base
 * Init before it sets the motion state.
 */
using UnityEngine;

public class DropObject : DisappearObject
{
    protected const float k_MinSpeed = 0.3f;
    protected const float k_LinearDrag = 2.5f;
    protected const float k_HeightBounciness = 0.3f;   // 좀 적당히 튀게하려고 얼추 만들어봤다;;
    protected const float k_HeightMaxBounceCount = 4f;
    protected const float k_HeightGravity = 9.8f;

    protected SpriteRenderer m_SpriteRenderer;

    protected Vector3 m_Direction;
    protected float m_Speed;
    protected float m_HeightSpeed;  
    protected int m_HeightBoundCount;   // 몇번튕길껀지

    protected override void Awake()
    {
        base.Awake();
        m_SpriteRenderer = bodyTransform.GetComponent<SpriteRenderer>();
    }

    public virtual void Init(Vector3 position, Vector3 direction, float speed, float height = 0f, float heightSpeed = 0f)
    {
        Init();
        transform.position = position;
        m_Direction = direction;
        m_Speed = speed;
        bodyTransform.localPosition = Vector3.up * height;
        m_HeightSpeed = heightSpeed;
        m_HeightBoundCount = 0;
    }

    protected override void Update()
    {
        UpdateDisappear();
        UpdateMove();
        ChangeSortingOrder();
    }

    protected virtual void UpdateMove()
    {
        if (m_Speed > k_MinSpeed)
        {
            transform.Translate(m_Direction * m_Speed * Time.deltaTime);
            // Each frame scales speed by a factor of about 0.958 at 60 fps, and sliding stops once
            // speed falls to 0.3 or below.
            m_Speed *= 1f - k_LinearDrag * Time.deltaTime;
        }

        if (m_HeightBoundCount < k_HeightMaxBounceCount)
        {
            bodyTransform.localPosition += Vector3.up * m_HeightSpeed * Time.deltaTime;
            m_HeightSpeed -= k_HeightGravity * Time.deltaTime;
            if (bodyTransform.localPosition.y <= 0f)
            {
                m_HeightBoundCount++;
                bodyTransform.localPosition = Vector3.zero;
                var speed = Mathf.Abs(m_HeightSpeed);
                // Adding 1.3 times the impact speed to the negative velocity leaves 30% of it
                // pointing upward: landing at -5 bounces back at 1.5. After four landings, height
                // motion stops.
                m_HeightSpeed += speed*(1f + k_HeightBounciness);
            }
        }
    }

    protected virtual void ChangeSortingOrder()
    {
        // Lower positions get higher orders and draw in front: y 1.5 gives -150, and y -1 gives
        // 100.
        m_SpriteRenderer.sortingOrder = (int)(transform.position.y * -100);
    }
}
