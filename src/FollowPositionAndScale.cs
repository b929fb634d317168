/*
 * Keeps this object at the target's world position every LateUpdate and sets its local X and Y
 * scale so its world scale matches the target's, with Z fixed at 1.
 */
using UnityEngine;

/// @brief 
///    目标物体大小和位置自动改变的脚本
///    被该脚本贴附的物体会精确地位于目标物体下面
///    处理好物体锚点不能随意移动的问题
///    @date 2016.3.23
public class FollowPositionAndScale : MonoBehaviour {
    public Transform target;
    private Vector3 m_Scale;

    private void LateUpdate() {
        if (target == null) return;
        gameObject.transform.position = target.position;
        m_Scale = target.lossyScale;
        // lossyScale divided by localScale is the parent's accumulated scale; a target world X of
        // 4 under a parent scale of 2 gives a local X of 2.
        m_Scale.x /= transform.lossyScale.x / transform.localScale.x;
        m_Scale.y /= transform.lossyScale.y / transform.localScale.y;
        m_Scale.z = 1f;
        transform.localScale = m_Scale;
    }
}
