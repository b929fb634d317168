/*
 * Tab button whose indicator shows the on sprite when it is enabled on a game-mode day and the off
 * sprite otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeButton : HorizontalButton
{
    public Image activeImage;
    public Sprite activeOnSprite;
    public Sprite activeOffSprite;

    void OnEnable()
    {
        if(Utils.IsGameModeDay())
        {
            this.activeImage.sprite = this.activeOnSprite;
        }
        else
        {
            this.activeImage.sprite = this.activeOffSprite;
        }
    }
}
