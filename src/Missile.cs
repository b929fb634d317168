/*
 * Drives a missile that climbs along its facing until it passes a height above both its start and
 * its target, then turns toward the target. It explodes once it comes down to the target's height.
 * After the climb the target's position is tracked for followingTime seconds, then frozen.
 * StartExplosion spawns a scaled explosion, plays a random clip, shakes the camera, hides the
 * image and lets the particle trail stop looping.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    public AudioClip[] explosionClipArray;
    public GameObject missileImageObject;
    public ParticleSystem particle;

  

    private readonly Vector3 k_ExplosionScale = new Vector3(5, 5, 1);

    protected Transform m_TargetTransform;

    protected Quaternion m_NewRotation;
    protected Vector3 targetPosition;
    protected float m_Speed;
    protected float m_RotationSpeed;
    protected float m_HeightDistance;
    protected float m_RotateElapsedTime;

    public float followingTime = 1.0f;
    protected float m_FollowingTime;
    

    protected bool m_DidExplosion;
    public void Init(Vector3 position, Transform targetTransform, float speed, int startAngleDgree, float rotationSpeed, float heightDistance)
    {
        transform.position = position;
        transform.Rotate(Vector3.forward, startAngleDgree);
        particle.loop = true;
        m_DidExplosion = false;
        missileImageObject.SetActive(true);
        m_Speed = speed;
        m_RotationSpeed = rotationSpeed;
        m_RotateElapsedTime = 0;

        m_TargetTransform = targetTransform;
        m_FollowingTime = 0;
        targetPosition = targetTransform.position;
        // The climb ends at the higher of target and start plus heightDistance; e.g. start y 0,
        // target y 3 and 0.5 give 3.5.
        m_HeightDistance = Mathf.Max(targetTransform.position.y, transform.position.y) + heightDistance;
        // This assignment replaces the Rotate above, so the missile faces exactly startAngleDgree
        // whatever rotation the pooled instance had.
        transform.rotation = Quaternion.AngleAxis(startAngleDgree, Vector3.forward);
        PostInit(heightDistance);
    }

    protected virtual void PostInit(float heightDistance)
    {

    }
    protected virtual void Update()
    {
        if(m_DidExplosion)
        {
            return;
        }
        // Moves along the local up axis, so the missile's facing is its direction of travel.
        transform.Translate(0, m_Speed * Time.deltaTime, 0);
        if (m_HeightDistance < transform.position.y)
        {

            if (m_FollowingTime < followingTime)
            {
                m_FollowingTime += Time.deltaTime;
                targetPosition = m_TargetTransform.position;
            }

            // Explodes once at or below the target's height, regardless of horizontal distance.
            if (transform.position.y <= targetPosition.y)
            {
                StartExplosion();
            }
            else
            {
                // The Slerp factor accumulates time times rotation speed, so the turn tightens;
                // e.g. at 0.05 it reaches 1 after 20 seconds, after which the missile snaps to the
                // look rotation.
                m_RotateElapsedTime += Time.deltaTime * m_RotationSpeed;
                // Dropping the threshold to the lowest float keeps this branch running on every
                // later frame, even if the missile dips below the original height.
                m_HeightDistance = float.MinValue;
                m_NewRotation = Quaternion.LookRotation(transform.position - targetPosition, Vector3.forward);
                // Clearing x and y keeps only the spin about z, so the missile stays in the 2D
                // plane.
                m_NewRotation.x = 0;
                m_NewRotation.y = 0;
                transform.rotation = Quaternion.Slerp(
                 transform.rotation,
                 m_NewRotation,
                 m_RotateElapsedTime);
            }
        }
    }

    protected void StartExplosion()
    {
        GameObject newExplosion = SceneSingleton<ExplosionManager>.Instance.StartStickBombExplosion(transform.position);

        if(explosionClipArray.Length > 0)
        SoundManager.Instance.PlayEffectNoOverlap(explosionClipArray[Random.Range(0,explosionClipArray.Length)],0.1f);

        newExplosion.transform.localScale = k_ExplosionScale;
        SceneSingleton<CameraManager>.Instance.Shake(0.2f, 0.5f, 0.017f, true);
        missileImageObject.SetActive(false);
        // This flag halts Update until the next Init.
        m_DidExplosion = true;
        particle.loop = false;

    }
}
