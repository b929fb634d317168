/*
 * Pools and places the player's visual effects: trail objects dropped while walking and oil
 * splashes spawned on death. Load chooses the trail prefab and sizes its pool, and Player reads
 * trailDistance and trailName to decide when to call StartSmokeTrail and which footstep sounds to
 * play. StartOilExplosion fans out pooled Oil objects, each started through Oil.Init, and finishes
 * with one remaining puddle.
 */
using UnityEngine;
using Pw;

public class PlayerEffectController : ObjectPoolController
{
    private const int k_OilCircleExplosionCount = 20;
    private const float k_OilCircleExplosionMinDistance = 0.1f;
    private const float k_OilCircleExplosionMaxDistance = 0.8f;
    private const float k_OilCircleExplosionMinTime = 0.04f;
    private const float k_OilCircleExplosionMaxTime = 0.18f;
    private const int k_OilDirectionExplosionCount = 10;
    private const float k_OilDirectionExplosionDeltaAngle = 30f;
    private const float k_OilDirectionExplosionMinDistance = 1f;
    private const float k_OilDirectionExplosionMaxDistance = 2.0f;
    private const float k_OilDirectionExplosionMinTime = 0.04f;
    private const float k_OilDirectionExplosionMaxTime = 0.08f;

    /// <summary>
    /// Default trails use a pool of 5 spaced 0.5 apart; SnowTrail uses 38 spaced 0.25 apart.
    /// </summary>
    private const int k_DefaultTrailCount = 5;
    private const float k_DefaultTrailDistance = 0.5f;
    private const int k_SnowTrailCount = 38;
    private const float k_SnowTrailDistance = 0.25f;

    public GameObject[] oilObjectArray;
    public GameObject remainOilObject;

    public string trailName
    {
        get; set;
    }

    public float trailDistance
    {
        get; set;
    }

    /// <summary>
    /// m_OilCount picks the oil prefab in turn; m_TotalTrailCount's parity alternates the snow
    /// footprint side and is not reset by Init.
    /// </summary>
    int m_OilCount;
    int m_TrailCount;
    int m_TotalTrailCount;

    protected override void Awake()
    {
        base.Awake();
        m_TrailCount = k_DefaultTrailCount;
        trailDistance = k_DefaultTrailDistance;
        m_TotalTrailCount = 0;
    }

    /// <summary>
    /// The pool size must be chosen before the base Load call; trails other than SnowTrail keep the
    /// values set in Awake.
    /// </summary>
    public void Load(GameObject trailObject)
    {
        trailName = trailObject.name;
        if (trailName == "SnowTrail")
        {
            m_TrailCount = k_SnowTrailCount;
            trailDistance = k_SnowTrailDistance;
        }
        
        Load(trailObject, m_TrailCount, true);
    }

    public override void Init()
    {
        base.Init();

        m_OilCount = 0;
    }

    public GameObject StartSmokeTrail(Vector3 position, Vector3 direction)
    {
        // Without a loaded trail, nothing is placed and null is returned.
        if (string.IsNullOrEmpty(trailName))
        {
            return null;
        }

        GameObject trailObject = GetObject(trailName);
        ++m_TotalTrailCount;

        // Snow prints alternate sides by parity. Facing (0, 1) gives x = -0.05 on odd counts and
        // +0.05 on even ones. Only exact ±1 components take the first two branches, and diagonals
        // shift along one of the two diagonal axes depending on sign.
        if (trailName == "SnowTrail")
        {
            float x = 0f;
            float y = 0f;

            if (direction.y >= 1f || direction.y <= -1f)
            {
                x = -0.05f * (m_TotalTrailCount % 2 == 0 ? -1f : 1f);
            }
            else if (direction.x >= 1f || direction.x <= -1f)
            {
                y = -0.03f * (m_TotalTrailCount % 2 == 0 ? -1f : 1f);
            }
            else if (direction.x * direction.y > 0f)
            {
                x = -0.05f * (m_TotalTrailCount % 2 == 0 ? -1f : 1f);
                y = 0.05f * (m_TotalTrailCount % 2 == 0 ? -1f : 1f);
            }
            else
            {
                x = -0.05f * (m_TotalTrailCount % 2 == 0 ? -1f : 1f);
                y = -0.05f * (m_TotalTrailCount % 2 == 0 ? -1f : 1f);
            }

            trailObject.transform.position = position + new Vector3(x, y, 0f);
        }
        else
        {
            trailObject.transform.position = position;
        }

        return trailObject;
    }

    /// <summary>
    /// First 10 drops within ±30° of the hit direction, or in any direction when speed is not
    /// positive, travelling 1–2 units; then 20 drops evenly 18° apart travelling 0.1–0.8 units.
    /// </summary>
    public void StartOilExplosion(Vector3 position, Vector3 direction, float speed)
    {
        float angle = Utils.DirectionToAngle(direction);

        for (int i = 0; i < k_OilDirectionExplosionCount; ++i)
        {
            float oilAngle = 0f;
            if (speed > 0f)
            {
                oilAngle = angle + Random.Range(-k_OilDirectionExplosionDeltaAngle, k_OilDirectionExplosionDeltaAngle);
            }
            else
            {
                oilAngle = Random.Range(0f, 360f);
            }

            Vector3 oilDirection = Utils.AngleToDirection(oilAngle);
            float oilDistance = Random.Range(k_OilDirectionExplosionMinDistance, k_OilDirectionExplosionMaxDistance);
            float oilTime = Random.Range(k_OilDirectionExplosionMinTime, k_OilDirectionExplosionMaxTime);
            StartOil(position, oilDirection, oilTime, oilDistance);
        }

        float deltaAngle = 360f / k_OilCircleExplosionCount;
        for (int i = 0; i < k_OilCircleExplosionCount; ++i)
        {
            float oilAngle = deltaAngle * i;
            Vector3 oilDirection = Utils.AngleToDirection(oilAngle);
            float oilDistance = Random.Range(k_OilCircleExplosionMinDistance, k_OilCircleExplosionMaxDistance);
            float oilTime = Random.Range(k_OilCircleExplosionMinTime, k_OilCircleExplosionMaxTime);
            StartOil(position, oilDirection, oilTime, oilDistance);
        }

        StartRemainOil(position);
    }

    public GameObject StartOil(Vector3 position, Vector3 direction, float time, float distance)
    {
        // Cycles through the first three entries of oilObjectArray, so it needs at least three.
        GameObject oilObject = GetObject(oilObjectArray[m_OilCount % 3].name);
        ++m_OilCount;

        Oil oil = oilObject.transform.GetComponent<Oil>();
        oil.Init(position, direction, time, distance);
        return oilObject;
    }

    public GameObject StartRemainOil(Vector3 position)
    {
        // This local shadows the field, so the prefab name is read through this.
        GameObject remainOilObject = GetObject(this.remainOilObject.name);
        Oil oil = remainOilObject.transform.GetComponent<Oil>();
        oil.Init(position, Vector3.zero, 0f, 0f);
        return remainOilObject;
    }
}
