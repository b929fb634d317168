/*
 * Fits the obstacle and projectile wall sets around the given map bounds, and reports the open
 * area left inside the obstacle walls.
 */
using UnityEngine;

public class BoundaryController : MonoBehaviour
{
    public MapBoundaries obstacles;
    public MapBoundaries projectileBoundaries;

    public Bounds activeBounds { get; set; }

    public void Init(Bounds mapBounds)
    {
        obstacles.Init(mapBounds);
        projectileBoundaries.Init(mapBounds);
    }

    public Bounds GetObstacleBounds()
    {
        return obstacles.GetActiveBounds();
    }
}
