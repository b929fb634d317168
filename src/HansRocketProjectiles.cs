/*
 * Fires chains of rocket bullets. StartFire spawns one bullet per start position and angle, and
 * each bullet that reaches its goal calls ArrivedtoGoal, which spawns a successor at that point on
 * the same angle. StopFire only ends the chaining, and bullets already moving continue.
 */
using UnityEngine;

public class HansRocketProjectiles : MonoBehaviour {

    public ObjectPool objectPool;
    public GameObject nameObject;

    public Transform[] startPositionArray;
    public float[] startAngleArray;

    void OnValidate() {
        // The two arrays are paired by index, so the editor reports a length mismatch.
        if (startPositionArray.Length != startAngleArray.Length) {
            Debug.LogError("startPositionArray.Length != startAngleArray.Length");
        }
    }

    bool m_IsInFire = false;
    float m_SmoothTime = 0.5f;
    float m_MoveDistance = 2.0f;
    public void Init(float smoothTime, float moveDistance) {
        m_SmoothTime = smoothTime;
        m_MoveDistance = moveDistance;
    }

    public void StartFire() {
        m_IsInFire = true;
        
        for (int i = 0; i < startPositionArray.Length; ++i) {
            GameObject go = objectPool.GetObjectForType(nameObject.name);
            HansRocketBullet bullet = go.GetComponent<HansRocketBullet>();
            bullet.Init(this, startPositionArray[i].position, startAngleArray[i], m_SmoothTime, m_MoveDistance);
        }
    }

    public void StopFire() {
        m_IsInFire = false;
    }

    public void ArrivedtoGoal(HansRocketBullet hansRocketBullet) {
        if (!m_IsInFire) {
            return;
        }
        GameObject go = objectPool.GetObjectForType(nameObject.name);
        HansRocketBullet bullet = go.GetComponent<HansRocketBullet>();
        bullet.Init(this, hansRocketBullet.transform.position, hansRocketBullet.angle, m_SmoothTime, m_MoveDistance);
    }
}
