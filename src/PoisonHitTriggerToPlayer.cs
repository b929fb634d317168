/*
 * Calls SetPoison with playerSpeedRate and durationTime on a non-invincible Player whose
 * Player-tagged collider touches this trigger, only while canTrigger is set; staying reuses the
 * enter check, so the call repeats every physics step.
 */
using UnityEngine;

public class PoisonHitTriggerToPlayer : MonoBehaviour
{
    public bool canTrigger;
    public float playerSpeedRate = 0.3f;
    public float durationTime = 20f;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (canTrigger && other.CompareTag("Player") && other.isActiveAndEnabled)
        {
            Player componentInParent = other.GetComponentInParent<Player>();
            if (!(componentInParent == null) && !componentInParent.invincible)
            {
                componentInParent.SetPoison(playerSpeedRate, durationTime);
            }
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        OnTriggerEnter2D(collision);
    }
}
