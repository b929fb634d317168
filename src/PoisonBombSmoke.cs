/*
 * Poison smoke area: its particles loop for the given life time and then stop looping, and any
 * object with a BaseObject that enters its trigger is passed to the active PoisonBombController.
 */
using UnityEngine;

public class PoisonBombSmoke : MonoBehaviour
{
    public ParticleSystem poisonParticleSystem;

    float m_LifeTime;
    bool m_IsLive;

    public void Init(float lifeTime, Vector3 position)
    {
        m_LifeTime = lifeTime;

        transform.position = position;

        poisonParticleSystem.loop = true;

        m_IsLive = true;
    }

    void Update()
    {
        if (!m_IsLive)
        {
            return;
        }

        m_LifeTime -= Time.deltaTime;

        if (m_LifeTime < 0f)
        {
            // With looping off, the particles already emitted play out instead of being cut off.
            poisonParticleSystem.loop = false;
            m_IsLive = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Not gated by m_IsLive; AddPoisonTarget filters out non-enemies.
        if (other.isActiveAndEnabled)
        {
            var baseObject = other.GetComponentInParent<BaseObject>();
            if (baseObject != null)
            {
                var controller = SceneSingleton<WeaponManager>.Instance.primaryWeaponController as PoisonBombController;
                if (controller == null)
                {
                    return;
                }

                controller.AddPoisonTarget(baseObject);
            }
        }
    }
}
