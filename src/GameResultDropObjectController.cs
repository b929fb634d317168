/*
 * Runs on the result screen for stages Pascal2 and Hans2 only. There it turns on the up light and
 * the camera shaker and keeps spawning pooled drop objects at random points along a horizontal
 * line. In any other stage it deactivates itself in Start, so Update never runs.
 */
using UnityEngine;

public class GameResultDropObjectController : ObjectPoolController
{
    public GameObject upLight;
    public GameResultCameraShaker cameraShaker;

    public GameObject dropObject;
    public float dropMinInterval = 0.3f;
    public float dropMaxInterval = 0.3f;
    public float dropMinSpeed = 3.0f;
    public float dropMaxSpeed = 3.0f;
    public float dropRangeX = 3.0f;
    public float minScale = 1.0f;
    public float maxScale = 2.0f;
    public float dropY = 3.0f;

    float m_DropRemainTime = 0;

	void Start ()
    {
        if (Global.Instance.stageId  != "Pascal2" && Global.Instance.stageId != "Hans2")
        {
            gameObject.SetActive(false);
            return;
        }

        SetRemainTime();

        upLight.SetActive(true);
        cameraShaker.enabled = true;
    }

    void SetRemainTime()
    {
        // With the default equal interval bounds, every drop comes exactly 0.3 seconds apart.
        m_DropRemainTime = UnityEngine.Random.Range(dropMinInterval, dropMaxInterval);
    }

    private void Update()
    {
        m_DropRemainTime -= Time.deltaTime;
        if (m_DropRemainTime <= 0)
        {
            SetRemainTime();

            GameObject dropObjectInstance = GetObject(dropObject.name);
            // x is random in [-dropRangeX, dropRangeX] at height dropY. Init receives the speed
            // negated, a value between -dropMaxSpeed and -dropMinSpeed.
            dropObjectInstance.transform.position = new Vector3(UnityEngine.Random.Range(-dropRangeX, dropRangeX), dropY);
            dropObjectInstance.transform.localScale = Vector3.one * UnityEngine.Random.Range(minScale, maxScale);
            dropObjectInstance.GetComponent<GameResultDropObject>().Init(-UnityEngine.Random.Range(dropMinSpeed, dropMaxSpeed));
        }
    }

    // for debugging
    void OnDrawGizmosSelected()
    {
        // The two spheres mark the ends of the spawn line.
        Gizmos.DrawSphere(new Vector3(dropRangeX, dropY), 0.1f);
        Gizmos.DrawSphere(new Vector3(-dropRangeX, dropY), 0.1f);
    }
}
