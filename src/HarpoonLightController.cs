/*
 * Drives the harpoon light's animator. It triggers the active state when an enabled collider
 * tagged Bomb enters the trigger, and triggers idle when that collider leaves or when HarpoonFired
 * is called.
 */
using UnityEngine;

public class HarpoonLightController : MonoBehaviour
{
    public Animator animator;

    public void HarpoonFired()
    {
        animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Bomb") && collision.isActiveAndEnabled)
            animator.SetTrigger(MetaData.k_Hash_Active);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Bomb"))
            animator.SetTrigger(MetaData.k_Hash_Idle);
    }
}
