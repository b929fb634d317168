/*
 * Tells the WeaponManager whether this trigger currently overlaps another collider, and remembers
 * the last collider that entered.
 */
using UnityEngine;

public class BombBlocker : MonoBehaviour
{
    private Collider2D m_HittedBomb;

    void OnTriggerEnter2D(Collider2D other)
    {
        SceneSingleton<WeaponManager>.Instance.SetPlayerAndBombCollided(true);
        m_HittedBomb = other;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        SceneSingleton<WeaponManager>.Instance.SetPlayerAndBombCollided(false);
        m_HittedBomb = null;
    }

    void Update()
    {
        if (m_HittedBomb == null)
        {
            return;
        }

        // A deactivated object sends no exit event, so the exit handler is called here to clear
        // the flag and the stored collider.
        if (!m_HittedBomb.gameObject.activeSelf)
        {
            OnTriggerExit2D(m_HittedBomb);
        }
    }
}
