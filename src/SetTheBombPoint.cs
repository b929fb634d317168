/*
 * Gives a bomb point a random sprite and exposes its index as selectedColor.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SetTheBombPoint : MonoBehaviour
{
    public Sprite[] imageArray;

    public int selectedColor { get; private set; }

    SpriteRenderer m_Sprite;

    void Awake()
    {
        m_Sprite = gameObject.GetComponent<SpriteRenderer>();
    }
    public void SetRandomColor()
    {
        // The integer Random.Range excludes its maximum, so the value is 0 to Length-1.
        selectedColor = Random.Range(0, imageArray.Length);
        m_Sprite.sprite = imageArray[selectedColor];
    }
}
