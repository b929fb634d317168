/*
 * Holds the launch settings for one dropped item: ItemManager.StartItem draws an angle between
 * minAngle and maxAngle and passes speed, height and heightSpeed to Item.Init.
 */
using UnityEngine;

public class ItemDropMotionInfo
{
    public float height;

    public float speed;

    public float heightSpeed;

    public float minAngle;

    public float maxAngle;

    /// <summary>
    /// The defaults give any direction in a full circle at speed 4.
    /// </summary>
    public void SetMotion(float height, float speed = 4.0f, float heightSpeed = 1.0f, float minAngle = 0.0f, float maxAngle = 360.0f)
    {
        this.height = height;
        this.speed = speed;
        this.heightSpeed = heightSpeed;
        this.minAngle = minAngle;
        this.maxAngle = maxAngle;
    }
}
