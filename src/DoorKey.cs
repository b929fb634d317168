/*
 * A door key pickup whose physics is switched through canObtain. Once obtained, it flies to the
 * obtainer and then sends the tutorial to the door.
 */
using UnityEngine;

public class DoorKey : Item
{
    public bool canObtain
    {
        set { _Rigidbody.simulated = value; }
        get { return _Rigidbody.simulated; }
    }

    private Rigidbody2D _Rigidbody;

    protected override void Awake()
    {
        base.Awake();

        _Rigidbody = GetComponent<Rigidbody2D>();
    }

    protected override void Update()
    {
        // While being obtained, the key speeds up toward the obtainer. Each step is the current
        // speed × frame time, the speed grows by 10 per second, and the body height closes in by
        // the same step.
        if (m_IsObtain)
        {
            // Pickup completes only when both the world position and the body height are within
            // k_ObtainThreshold.
            if (Utils.IsArrived(transform.position, m_ObtainerTransform.position, k_ObtainThreshold)
                && Utils.IsArrived(bodyTransform.localPosition.y, m_ObtainerHeight, k_ObtainThreshold))
            {
                SoundManager.Instance.PlayEffect(itemGetClip);
                SceneSingleton<TutorialManager>.Instance.GotoDoor();

                OnDeactive();
            }
            else if (m_ObtainerTransform.gameObject.activeSelf == false
                     || m_Obtainer.state == MovingObject.State.Die)
            {
                CancelObtain();
            }
            else
            {
                float range = m_ObtainSpeed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position,
                    m_ObtainerTransform.position, range);
                m_ObtainSpeed += 10 * Time.deltaTime;
                bodyTransform.localPosition = Vector3.up *
                                              Mathf.MoveTowards(bodyTransform.localPosition.y,
                                                  m_ObtainerHeight, range);
            }
        }
        else
        {
            UpdateDisappear();
            UpdateMove();
        }

        ChangeSortingOrder();
    }
}
