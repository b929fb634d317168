/*
 * Variant of StickBomb that starts its idle animation on Init. On death it runs the start-die
 * callback once, plays a random explosion clip and triggers the active animation, without calling
 * the base StartDie.
 */
using UnityEngine;

public class RoccoPoisonBomb : StickBomb
{
    public Animator animator;

    public override void Init(Vector3 position, Vector3 direction, float speed, float height = 0, float heightSpeed = 0, float angularSpeed = 0)
    {
        base.Init(position, direction, speed, height, heightSpeed, angularSpeed);

        animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    protected override void StartDie()
    {
        // m_IsDie makes repeated calls do nothing.
        if (m_IsDie) return;
        m_IsDie = true;

        if (m_StartDieCallback != null)
        {
            m_StartDieCallback(this);
            // The callback is cleared so it can fire at most once.
            m_StartDieCallback = null;
        }

        SoundManager.Instance.PlayEffectNoOverlap(explosionClipArray[Random.Range(0, explosionClipArray.Length)], 0.5f);
        animator.SetTrigger(MetaData.k_Hash_Active);
    }
}
