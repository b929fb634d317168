/*
 * Tracks whether the object set as attackTarget is inside this trigger: entering and staying set
 * the flag, and leaving clears it. Only entering runs the callback given to Init.
 */
using System;
using UnityEngine;

public class AttachToObjectTrigger : MonoBehaviour
{
    public GameObject attackTarget;

    [SerializeField]
    private bool m_IsTriggerEnter;
    private Action m_TriggerEnterCallback;

    public bool GetIsTriggerEnter()
    {
        return m_IsTriggerEnter;
    }

    /// <summary>
    /// Clears only the flag; a callback set earlier stays in place.
    /// </summary>
    public void Init()
    {
        m_IsTriggerEnter = false;
    }

    public void Init(Action triggerEnterCallback)
    {
        m_TriggerEnterCallback = triggerEnterCallback;
        Init();
    }

    private void OnValidate()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (attackTarget == collision.gameObject)
        {
            m_IsTriggerEnter = true;
            m_TriggerEnterCallback?.Invoke();
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (attackTarget == collision.gameObject)
        {
            m_IsTriggerEnter = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (attackTarget == collision.gameObject)
        {
            m_IsTriggerEnter = false;
        }
    }
}
