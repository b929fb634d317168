/*
 * Waits one end-of-frame at a time until Global exists and is initialized, then shows the normal
 * or evil icon at the sprite's native size.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyButton : MonoBehaviour
{
    public Image buttonIcon;
    public Sprite normalIcon;
    public Sprite evilIcon;

    IEnumerator Start()
    {
        while (!Global.HasInstance || !Global.Instance.isInitialized)
        {
            yield return new WaitForEndOfFrame();
        }
        buttonIcon.sprite = Global.Instance.IsNormalDifficulty() ? normalIcon : evilIcon;
        buttonIcon.SetNativeSize();
    }
}
