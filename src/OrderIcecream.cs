/*
 * Shows an ordered ice cream sprite and keeps the index it was set from.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class OrderIcecream : MonoBehaviour
{
    public SpriteRenderer spriterenderer;

    public int index { get; private set; }

    public void SetIcecream(Sprite image, int index)
    {
        spriterenderer.sprite = image;
        this.index = index;
    }
}
