/*
 * Each frame before the base update, swaps the image for the same-named sprite loaded from
 * "Player/Bodies/".
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPlayerBody : AtlasPivotToPositionUpdate
{
    protected override void LateUpdate()
    {
        m_Image.sprite =
            SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Player/Bodies/", m_Image.sprite.name);

        base.LateUpdate();
    }
}
