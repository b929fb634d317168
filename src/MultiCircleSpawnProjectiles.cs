/*
 * Spawns still, invincible projectiles in concentric rings around an attack transform, one ring
 * per entry in the arrays given to Init. Fire starts a coroutine that builds the rings in order,
 * the first from firstLineNameObject and the rest from nameObject, each with its own sound.
 * Disabling the component or calling Reset stops pending rings and sounds. spawnCountArray needs
 * as many entries as distanceArray, and so does intervalArray once there are more than two rings.
 */
using UnityEngine;
using System.Collections;
[RequireComponent(typeof(ProjectileController))]
public class MultiCircleSpawnProjectiles : MonoBehaviour
{
    public GameObject nameObject;
    public GameObject firstLineNameObject;

    public AudioClip[] spawnClipArray;
    public float soundDelay = 0.4f;

    private ProjectileController m_ProjectileController;
    private Transform m_AttackTransform;
    private float[] m_DistanceArray;
    private int[] m_SpawnCountArray;
    private float[] m_IntervalArray;

    private void Awake()
    {
        m_ProjectileController = GetComponent<ProjectileController>();
    }
    private void OnDisable()
    {
        Reset();
    }

    public void Reset()
    {
        StopAllCoroutines();
    }

    public void Init(Transform attackTransform, float[] distanceArray, int[] spawnCountArray, float[] intervalArray)
    {
        m_AttackTransform = attackTransform;
        m_DistanceArray = distanceArray;
        m_SpawnCountArray = spawnCountArray;
        m_IntervalArray = intervalArray;
    }

    public void Fire()
    {
        // Only the attack transform is checked, and it stays null until Init runs.
        if (m_AttackTransform == null)
        {
            Debug.LogError("MultiCircleSpawnProjectiles is not Initiallized");
            return;
        }
        StartCoroutine(SpawnProjectiles());

    }

    IEnumerator SpawnProjectiles()
    {
        for (int i = 0; i < m_DistanceArray.Length; i++)
        {
            // No wait comes before rings 0 and 1, so they appear in the same frame; from ring 2
            // on, ring i waits m_IntervalArray[i] after the previous one; e.g. intervals of 0.5 at
            // indices 2 and 3 place those rings 0.5 and 1.0 s after the first.
            if (i > 1)
            {
                yield return new WaitForSeconds(m_IntervalArray[i]);
            }
            // The first ring's clip plays at once; later rings play theirs after soundDelay in a
            // separate coroutine, and a ring without a matching clip is silent.
            if (i == 0)
            {
                if(spawnClipArray.Length > 0)
                SoundManager.Instance.PlayEffect(spawnClipArray[i]);
            }
            else if(spawnClipArray.Length > i)
            {
                StartCoroutine(PlaySpawnSound(spawnClipArray[i]));
            }

            MakeSpanProjectile(m_DistanceArray[i], m_SpawnCountArray[i], i == 0);
        }
    }

    IEnumerator PlaySpawnSound(AudioClip clip)
    {
        yield return new WaitForSeconds(soundDelay);
        SoundManager.Instance.PlayEffect(clip);
    }
    private void MakeSpanProjectile(float distance, int count, bool isFirstLine)
    {
        // Positions are world offsets from the attack transform, which is the centre of the ring.
        Vector3 centre = m_AttackTransform.position;
        Vector3 position = centre;
        float angle;
        for (int i = 0; i < count; i++)
        {
            // Points are even steps of a full turn from angle 0; e.g. a count of 6 puts them 60
            // degrees apart, and a count of 0 spawns nothing.
            angle = Mathf.PI * 2 / count * i;
            position.x = centre.x + Mathf.Cos(angle) * distance;
            position.y = centre.y + Mathf.Sin(angle) * distance;

            if (isFirstLine)
            {
                // An angle, speed and rotation speed of 0 leave the projectile standing where it
                // spawned.
                m_ProjectileController.StartProjectile(
                    firstLineNameObject.name,
                    position,
                    0,
                    0,
                    0,
                    true,
                    0,
                    false);

            }
            else
            {
                m_ProjectileController.StartProjectile(
                    nameObject.name,
                    position,
                    0, 0, 0, 
                    true, 
                    0, 
                    false);
            }
        }
    }
}
