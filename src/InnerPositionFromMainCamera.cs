/*
 * Every LateUpdate, resets this object to the local position recorded in Awake, then clamps its
 * world position inside the camera view bounds supplied by CameraManager.
 */
using UnityEngine;

/**
 * @brief 如果包含RectTransform,需要挂在Canvas的下面
 * 
 * @date 5/15/2014
 */

public class InnerPositionFromMainCamera : MonoBehaviour {
    private Vector3 m_OriginalLocalPosition;

    private void Awake() {
        m_OriginalLocalPosition = transform.localPosition;
    }

    private void LateUpdate() {
        // Resetting first makes the clamp apply to the original spot each frame instead of
        // building on the previous frame's clamped result.
        transform.localPosition = m_OriginalLocalPosition;
        RectTransform rect = gameObject.GetComponent<RectTransform>();

        // 设定移动限度（不设为 m_MinRect 和 m_MaxRect 的理由是：设定后可能会无法处理对象本身的尺寸）
        var cameraMinRect = CameraManager.Instance.GetCameraViewMinRect();
        var cameraMaxRect = CameraManager.Instance.GetCameraViewMaxRect();
        // With a RectTransform, the bounds shrink by half its size in world units: sizeDelta
        // 100x40 with pixelsToUnits 100 moves the minimum by 0.5 and 0.2 and the right edge by
        // 0.5, while the top edge shrinks by the full height, 0.4.
        if (rect != null) {
            cameraMinRect.x += rect.sizeDelta.x * 0.5f / CameraManager.Instance.pixelsToUnits;
            cameraMinRect.y += rect.sizeDelta.y * 0.5f / CameraManager.Instance.pixelsToUnits;
            cameraMaxRect.x -= rect.sizeDelta.x * 0.5f / CameraManager.Instance.pixelsToUnits;
            cameraMaxRect.y -= rect.sizeDelta.y / CameraManager.Instance.pixelsToUnits;
        }
        var currentPos = transform.position;
        currentPos.x = Mathf.Min(cameraMaxRect.x, currentPos.x);
        currentPos.x = Mathf.Max(cameraMinRect.x, currentPos.x);
        currentPos.y = Mathf.Min(cameraMaxRect.y, currentPos.y);
        currentPos.y = Mathf.Max(cameraMinRect.y, currentPos.y);

        transform.position = currentPos;
    }
}
