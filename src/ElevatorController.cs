/*
 * Places the elevator at the map's horizontal center, bottomGap above the map's bottom edge and at
 * z 0, after the base Init hides the indicator. Both walls are then fitted to the same bounds; for
 * example, center x 3 and min y -2 give (3, -1.38, 0).
 */
using UnityEngine;

public class ElevatorController : BaseDoorController
{
    public ElevatorWallLeft elevatorWallLeft;
    public ElevatorWallRight elevatorWallRight;
    public Transform elevatorInTransform;

    public float bottomGap = 0.62f;

    public void Init(Bounds mapBounds)
    {
        base.Init();

        transform.position = new Vector3(
            mapBounds.center.x,
            mapBounds.min.y + bottomGap,
            0
        );

        elevatorWallLeft.Init(mapBounds);
        elevatorWallRight.Init(mapBounds);

    }
}
