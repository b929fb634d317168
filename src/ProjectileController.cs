/*
 * Takes objects by name from the pool through GetObject and initialises the matching component for
 * each kind of projectile. It returns that component so callers can adjust it further. Each Start
 * method expects the named pooled object to carry that component, and passes its arguments on to
 * that type's Init.
 */
using UnityEngine;

public class ProjectileController : ObjectPoolController
{
    public Projectile StartProjectile(string projectileName, Vector3 position, float angleDegree = 0, float speed = 0, float rotationSpeed = 0, bool invincible = false, float lifeDistance = 0, bool isLookDirectionAtStart = false, bool isMoveRotateDirection = false)
    {
        GameObject newObject = GetObject(projectileName);
        Projectile projectile = newObject.GetComponent<Projectile>();
        // With only name and position given, the projectile stands still, does not spin, is not
        // invincible and has no life distance.
        projectile.Init(position, angleDegree, speed, rotationSpeed, invincible, lifeDistance,isLookDirectionAtStart, isMoveRotateDirection);
        return projectile;
    }

    public Missile StartMissile(
        string projectileName,
        Vector3 position,
        Transform targetTransform,
        float speed,
        int startAngleDegree,
        float rotationSpeed,
        float heightDistance)
    {

        GameObject newObject = GetObject(projectileName);
        Missile missile = newObject.GetComponent<Missile>();
        // Missile.Init sets the position, rotation and target itself.
        missile.Init(position, targetTransform, speed, startAngleDegree, rotationSpeed, heightDistance);
        return missile;
    }

    public SimpleLifeTimeProjectile StartSimpleLifeTimeProjectile(string projectileName, Vector3 position, float angleDegree, float speed, float lifeDistance)
    {
        GameObject newObject = GetObject(projectileName);
        SimpleLifeTimeProjectile projectile = newObject.GetComponent<SimpleLifeTimeProjectile>();
        // Position is set here because this type's Init takes only angle, speed and life distance.
        projectile.transform.position = position;
        projectile.Init(angleDegree, speed, lifeDistance);
        return projectile;
    }

    public AnimationCurveProjectile StartAnimationCurveProjectile(
        string projectileName,
        Vector3 startPosition,
        Vector3 goalPosition,
        float rotationSpeed)
    {
        GameObject newObject = GetObject(projectileName);
        AnimationCurveProjectile projectile = newObject.GetComponent<AnimationCurveProjectile>();
        projectile.Init(startPosition, goalPosition, rotationSpeed);
        return projectile;
    }

   

    public WormProjectile StartWormProjectile(
        string projectileName,
        Vector3 startPosition,
        float angle,
        float speed)
    {
        GameObject newObject = GetObject(projectileName);
        WormProjectile projectile = newObject.GetComponent<WormProjectile>();
        projectile.Init(startPosition, angle,speed);
        return projectile;
    }
}
