/*
 * Places a decorative fragment at a random spot inside a box around the camera each time it is
 * enabled. It also picks a random sprite, a random animation speed and a random horizontal flip.
 * The camera transform is read in Awake, before OnEnable runs. The selection gizmo draws the same
 * box.
 */
using UnityEngine;

public class Pascal2SubFragment : MonoBehaviour
{
    public Sprite[] spriteArray;
    public SpriteRenderer spriterenderer;
    public Animator animator;
    public Bounds dropBound;

    public float animationMinSpeed = 1f;
    public float animationMaxSpeed = 1f;
    Transform m_DropCenterTransform;

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        if (m_DropCenterTransform != null)
        {
            Gizmos.DrawWireCube(m_DropCenterTransform.position, dropBound.size);
        }
        else
        {
            // Before Awake has run there is no camera transform, so the box is drawn around this
            // object, shifted by the bound's center.
            Gizmos.DrawWireCube(dropBound.center + (Vector3)transform.position, dropBound.size);
        }
    }

    void Awake()
    {
        m_DropCenterTransform = SceneSingleton<CameraManager>.Instance.transform;
    }

    public void OnEnable()
    {
        OnReset();
    }

    public void OnReset()
    {
        spriterenderer.sprite =
            spriteArray[Random.Range(0, spriteArray.Length)];
        // The random offset comes from dropBound's min and max, so its center shifts the range
        // relative to the camera's x and y; z is always 0.
        transform.position =
            new Vector3(m_DropCenterTransform.position.x, m_DropCenterTransform.position.y) +
            new Vector3(
                Random.Range(dropBound.min.x, dropBound.max.x),
                Random.Range(dropBound.min.y, dropBound.max.y),
                0f);
        animator.speed = Random.Range(animationMinSpeed, animationMaxSpeed);

        //방향 바꾸고 싶어서 
        if (Random.value < 0.5f)
        {
            // Negates the current x scale, so repeated resets toggle the facing rather than set
            // it; about half of all resets flip.
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }
}
