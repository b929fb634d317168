/*
 * Swaps one bomb icon's sprite between the active and deactive sprites, according to the flag it
 * is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class BombInstallation : MonoBehaviour
{
    public Image image;
    public Sprite deactiveSprite;
    public Sprite activeSprite;

    public void ChangeCondition(bool isActive)
    {
        if (isActive)
        {
            image.sprite = activeSprite;
        }
        else
        {
            image.sprite = deactiveSprite;
        }
    }
}
