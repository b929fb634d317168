/*
 * Shows the Image for a delay, then disables it and invokes an optional callback; each new call
 * restarts the timer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/**
 * @brief 定时自动隐藏显示用的Image
 * @date 2015.4.16
 */
[RequireComponent(typeof(Image))]
public class ImageAutoDeactive : MonoBehaviour {
    private Image m_Image = null;
    private System.Action OnDeactived;

    private void Awake() {
        m_Image = GetComponent<Image>();
    }

    public void SetImage(Sprite image, float delay = 0.5f, System.Action deactiveHandler = null) {
        m_Image.sprite = image;
        ShowImage(delay, deactiveHandler);
    }

    public void ShowImage(float delay = 0.5f, System.Action deactiveHandler = null) {
        // Cancels any pending hide so only the newest delay and handler apply; the earlier handler
        // is dropped without being called.
        StopAllCoroutines();
        OnDeactived = deactiveHandler;
        m_Image.enabled = true;
        // Resizes the rect to the sprite's own pixel size, so a sprite swapped in by SetImage is
        // not stretched to the old size.
        m_Image.SetNativeSize();
        StartCoroutine(Deactive(delay));
    }

    private IEnumerator Deactive(float delay) {
        yield return new WaitForSeconds(delay);
        m_Image.enabled = false;
        if (OnDeactived != null) {
            OnDeactived();
        }
    }
}
