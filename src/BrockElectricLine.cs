/*
 * A ground line segment. While active, it deals a 1000-damage hit to any active player collider
 * that enters it, and it can be switched on or off by its controller.
 */
using UnityEngine;

public class BrockElectricLine : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!base.gameObject.activeSelf)
        {
            return;
        }
        if (other.CompareTag("Player") && other.isActiveAndEnabled)
        {
            // The hit goes to the BaseObject found on the collider or its parents, so colliders on
            // child objects still register.
            BaseObject componentInParent = other.GetComponentInParent<BaseObject>();
            if (componentInParent != null)
            {
                componentInParent.OnHit(new HitInfo(1000, base.transform.position));
            }
        }
    }

    public void OnDeactive()
    {
        base.gameObject.SetActive(false);
    }

    public void StartElec()
    {
        base.gameObject.SetActive(true);
    }
}
