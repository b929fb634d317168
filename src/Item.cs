/*
 * A dropped pickup that moves like a DropObject until something obtains it, then homes in on the
 * obtainer with accelerating speed. When it reaches the obtainer in both position and height, it
 * records the item, plays a sound and deactivates. Obtain starts the homing. SetAutoObtain makes
 * Update call Obtain toward the player once the height speed is no longer positive. CancelObtain
 * clears both and runs on every Init, so a reused pooled item starts idle.
 */
using UnityEngine;

public class Item : DropObject
{
    public AudioClip itemGetClip;

    /// <summary>
    /// Homing starts at 5 units per second and gains 10 per second, so after half a second it moves
    /// at 10. It counts as arrived within 0.1 on both position and height.
    /// </summary>
    protected const float k_ObtainStartSpeed = 5f;
    protected const float k_ObtainAcceleration = 10f;
    protected const float k_ObtainThreshold = 0.1f;

    protected bool m_IsObtain = false;
    protected float m_ObtainSpeed;
    protected float m_ObtainerHeight;
    protected Transform m_ObtainerTransform;
    protected MovingObject m_Obtainer;

    bool m_IsAutoObtain;

    public override void Init(Vector3 position, Vector3 direction, float speed, float height = 0.0f, float heightSpeed = 0.0f)
    {
        base.Init(position, direction, speed, height, heightSpeed);
        CancelObtain();
    }

    protected override void Update()
    {
        if (m_IsObtain)
        {
            if (Utils.IsArrived(transform.position, m_ObtainerTransform.position, k_ObtainThreshold) &&
                Utils.IsArrived(bodyTransform.localPosition.y, m_ObtainerHeight, k_ObtainThreshold))
            {
                SoundManager.Instance.PlayEffect(itemGetClip);
                // gameObject.name is used as the item id; for schematics, ItemManager sets the
                // name to the id when spawning.
                Singleton<StageScoreManager>.Instance.AddItem(gameObject.name);
                SceneSingleton<StageManager>.Instance.AddItemNotice(gameObject.name);              

                if (GameData.Instance.items[gameObject.name].itemType == "Schematic")
                {
                    SceneSingleton<StageManager>.Instance.SetGainSchematicCount(Singleton<StageScoreManager>.Instance.GetGainSchematicCount());
                }

                OnDeactive();
            }
            else if (!m_ObtainerTransform.gameObject.activeSelf || m_Obtainer.state == MovingObject.State.Die)
            {
                CancelObtain();
            }
            else
            {
                // The same step length drives both the position and the height, so both close in
                // at the same rate.
                float move = m_ObtainSpeed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, m_ObtainerTransform.position, move);
                m_ObtainSpeed += k_ObtainAcceleration * Time.deltaTime;

                bodyTransform.localPosition = Vector3.up * Mathf.MoveTowards(bodyTransform.localPosition.y, m_ObtainerHeight, move);
            }
        }
        else
        {
            UpdateDisappear();
            UpdateMove();

            // Auto obtain waits until the height speed is zero or below, then homes at a target
            // height of 0.5 on the player.
            if (m_IsAutoObtain && m_HeightSpeed <= 0.0f)
            {
                Obtain(SceneSingleton<StageManager>.Instance.playerObject.transform, 0.5f);
            }
        }

        ChangeSortingOrder();
    }

    /// <summary>
    /// isForce zeroes the height speed, so the next Update starts homing at once.
    /// </summary>
    public void SetAutoObtain(bool isForce = false)
    {
        m_IsAutoObtain = true;

        if (isForce)
        {
            m_HeightSpeed = 0.0f;
        }
    }

    /// <summary>
    /// A second call while homing is ignored, and a dead target leaves the item untouched. Zeroing
    /// m_Speed stops the drop's own movement.
    /// </summary>
    public void Obtain(Transform targetTransform, float targetHeight)
    {
        if (m_IsObtain)
        {
            return;
        }

        m_ObtainerTransform = targetTransform;
        m_Obtainer = m_ObtainerTransform.GetComponent<MovingObject>();

        if (m_Obtainer.state == MovingObject.State.Die)
        {
            return;
        }

        m_IsObtain = true;
        m_ObtainerHeight = targetHeight;
        m_ObtainSpeed = k_ObtainStartSpeed;

        m_Speed = 0.0f;
    }

    public void CancelObtain()
    {
        m_IsAutoObtain = false;
        m_IsObtain = false;
        // Also resets the base class bounce counter, so a reused item bounces afresh.
        m_HeightBoundCount = 0;
    }
}
