/*
 * Moves vertically at the speed given to Init, which also shows a random sprite from spriteArray.
 * The object deactivates itself once its world y drops below -7.
 */
using UnityEngine;

public class GameResultDropObject : MonoBehaviour
{
    private const float k_DropLimitY = -7.0f;

    public Sprite[] spriteArray;
    public SpriteRenderer spriteRenderer;

    private float m_Speed;
    
    public void Init(float speed)
    {
        m_Speed = speed;
        spriteRenderer.sprite = spriteArray[Random.Range(0, spriteArray.Length)];
    }

    void Update()
    {
        transform.Translate(0, m_Speed * Time.deltaTime, 0);

        if (transform.position.y < k_DropLimitY)
        {
            gameObject.SetActive(false);
        }
    }
}
