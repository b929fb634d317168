/*
 * Launches pooled missiles through the ProjectileController on the same object. Each missile gets
 * a random start angle near startAngleDegree plus the component's turn rate and climb height. A
 * speed argument of 0 falls back to the speed field. RemoveAllMissile calls the controller's Init.
 */
using UnityEngine;
[RequireComponent(typeof(ProjectileController))]
public class MissileController : MonoBehaviour
{
    public GameObject nameObject;
    public int startAngleDegree;
    public int randomAngleGap = 15;
    public float speed = 12.0f;
    public float roatationSpeed = 0.05f;
    public float heightDistance = 0.5f;

    private ProjectileController m_ProjectileController;


    private void Awake()
    {
        m_ProjectileController = GetComponent<ProjectileController>();
    }

    public void SetValue(int startAngle)
    {
        startAngleDegree = startAngle;
    }

    public void Fire(Vector3 position, Transform targetTransform, float speed = 0)
    {
        if(speed == 0)
        {
            speed = this.speed;
        }
        // The integer Random.Range excludes its upper bound, so a base of 90 and gap 15 give 75 to
        // 104.
        int angle = Random.Range(startAngleDegree - randomAngleGap, startAngleDegree + randomAngleGap);
        m_ProjectileController.StartMissile(
            nameObject.name,
            position,
            targetTransform,
            speed,
            angle,
            roatationSpeed,
            heightDistance);
    }

    public void RemoveAllMissile()
    {
        m_ProjectileController.Init();
    }
}
