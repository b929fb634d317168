/*
 * Sets the attached Image to the "Idle_DownLeft" helmet sprite, taken from the gameplay or
 * main-menu loader depending on the current scene name. In any other scene the sprite is left
 * unchanged, but the pivot Init still runs.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class HelmetImageSetter : MonoBehaviour
{
    private Image m_Image;

    private void Awake()
    {
        m_Image = GetComponent<Image>();
    }

    public void Init()
    {
        if (GlobalUi.Instance.sceneLoader.currentSceneName == "GamePlay")
        {
            m_Image.sprite = SceneSingleton<StageLoadManager>.Instance.playerHelmetLateUpdater.GetSprite("Idle_DownLeft");
        }
        else if (GlobalUi.Instance.sceneLoader.currentSceneName == "MainMenu")
        {
            m_Image.sprite =  SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Player/Helmets/", "Idle_DownLeft");
        }
        GetComponent<AtlasPivotToPositionOnce>().Init();
    }
}
