/*
 * Picks a random sprite from spriteArray each time the object is enabled; the integer Random.Range
 * never returns the upper bound.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour {
    public SpriteRenderer spriteRendderer;
    public Sprite[] spriteArray;
    void OnEnable() {
        spriteRendderer.sprite = spriteArray[Random.Range(0,spriteArray.Length)];
    }
}
