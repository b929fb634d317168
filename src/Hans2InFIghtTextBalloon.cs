/*
 * Shows a text balloon for a set time and keeps it vertically inside the camera view. Init sets
 * the text, lifetime and local position and shows the balloon; Update hides it when the lifetime
 * runs out; LateUpdate clamps its height every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hans2InFIghtTextBalloon : MonoBehaviour {
    public float topoffsetY = -1.0f;

    public Text balloonText;
    float m_RemainLifeTime;
    RectTransform m_RectTransform;
    Vector3 m_OriginalLocalPosition;


    void Awake() {
        m_RectTransform = gameObject.GetComponent<RectTransform>();
    }

    public void Init(Vector3 position, string message, float lifeTime) {
        balloonText.text = message;
        m_RemainLifeTime = lifeTime;
        transform.localPosition = position;
        m_OriginalLocalPosition = position;
        gameObject.SetActive(true);
    }

    void Update() {
        m_RemainLifeTime -= Time.deltaTime;
        if (m_RemainLifeTime < 0.0f) {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restores the unclamped position first so clamping never accumulates. The bottom bound is
    /// raised by the balloon height in world units (sizeDelta.y 100 at 100 pixels per unit gives
    /// 1), and the top bound is lowered by that height and then shifted by topoffsetY, which at -1
    /// lowers it one more unit.
    /// </summary>
    void LateUpdate() {
        transform.localPosition = m_OriginalLocalPosition;

        Vector3 cameraViewMinRect = SceneSingleton<CameraManager>.Instance.GetCameraViewMinRect();
        Vector3 cameraViewMaxRect = SceneSingleton<CameraManager>.Instance.GetCameraViewMaxRect();

        cameraViewMinRect.y += m_RectTransform.sizeDelta.y / SceneSingleton<CameraManager>.Instance.pixelsToUnits;

        cameraViewMaxRect.y -= m_RectTransform.sizeDelta.y * 1.0f / SceneSingleton<CameraManager>.Instance.pixelsToUnits;
        cameraViewMaxRect.y += topoffsetY;

        Vector3 position = transform.position;
        position.y = Mathf.Min(cameraViewMaxRect.y, position.y);
        position.y = Mathf.Max(cameraViewMinRect.y, position.y);
        transform.position = position;
    }

}
