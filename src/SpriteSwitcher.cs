/*
 * Cycles a SpriteRenderer through a list of frames, changing frame every Interval seconds.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteSwitcher : MonoBehaviour
{
    public float Interval = 0.25f;
    public List<Sprite> SpriteFrames = new List<Sprite>();

    public int Index;
    public float Timer;

    protected virtual void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    protected virtual void Update()
    {
        Timer -= Time.deltaTime;
        // Timer starts at 0 by default, so the first change happens on the first Update.
        if (Timer <= 0.0f)
        {
            Timer = Interval;
            if(SpriteFrames.Count > 0)
            {
                // Index advances before it is used, so 3 frames starting at Index 0 show 1, 2, 0.
                Index = (Index + 1) % SpriteFrames.Count;
                spriteRenderer.sprite = SpriteFrames[Index];
            }
            else
                spriteRenderer.sprite = null;
        }
    }
    private SpriteRenderer spriteRenderer;
}
