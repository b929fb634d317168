/*
 * Each frame before the base update, swaps the image for the same-named sprite loaded from
 * "Player/Helmets/".
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHelmet : AtlasPivotToPositionUpdate
{
    protected override void LateUpdate()
    {
        m_Image.sprite =
            SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Player/Helmets/", m_Image.sprite.name);

        base.LateUpdate();
    }
}
