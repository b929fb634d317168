/*
 * Once in Awake, adds a y-based value of -100 × (y + positionOffsetY), truncated, to each
 * "Object"-layer renderer's existing order. This keeps the parts' layering relative to each other.
 * The gizmo marks the shifted point used.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SortingOrderChildOnceWithOffset : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////////////////////////
    // public ///////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////
    public float positionOffsetY;

    void Awake()
    {
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

        int sortingOrder = (int)((transform.position.y + positionOffsetY) * -100);

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            if (spriteRenderers[i].sortingLayerName == "Object")
            {
                // Adds rather than sets. Example: an existing order of 2 with y + offset = 1.5
                // gives 2 - 150 = -148.
                spriteRenderers[i].sortingOrder = spriteRenderers[i].sortingOrder + sortingOrder;
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Vector3 position = transform.position;
        position.y += positionOffsetY;
        Gizmos.DrawSphere(position, 0.13f);
    }
}
