/*
 * Moves this object each frame toward a followed transform plus offset, or toward a fixed fallback
 * position, clamped to an optional boundary rectangle. Callers first call Init with speed,
 * callback and threshold, then set isFollow to true. Movement is free, eight-way, or four-way by
 * axis priority. Once the object is within the threshold, the next frame stops following and
 * reports whether the followed transform was still the target. The angle to the target and the
 * angle of the last step are kept for callers.
 */
using UnityEngine;

public class FollowMove : MonoBehaviour {
  public enum DirectionType {
    Free,
    Four,
    Eight,
  }

  public enum FourDirectionPriorityType {
    Longer,
    AxisX,
    AxisY,
  }

  private const float k_ArrivedThreshold = 0.01f;

  public delegate void OnArrivedEvent(bool isPriorityTarget);

  public Transform targetTransform;
  public Vector3 targetOffset;

  /// <summary>
  /// Used only when the followed transform is missing or inactive; a zero vector means no fallback,
  /// and the object then waits in place.
  /// </summary>
  public Vector3 secondFixedTargetPosition;

  public DirectionType directionType;
  public FourDirectionPriorityType fourDirectionPriorityType;

  public bool useSpeedYRate = false;
  public float speedYRate = 1f;

  public float targetDirectionAngle { get { return m_DirectionAngle; } }
  public float targetAngle { get { return m_TargetAngle; } }

  public Vector3 targetPosition { get { return m_TargetPosition; } }

  public bool isFollow {
    get { return m_IsFollow; }
    // Setting either value clears the arrival flag, so the next follow starts fresh.
    set {
      m_IsArrived = false;
      m_IsFollow = value;
    }
  }

  public Transform moveBoundaryTopLeft;
  public Transform moveBoundaryButtomRight;

  private OnArrivedEvent m_CallbackFunction;

  private float m_Speed;
  private float m_ArrivedThreshold;

  private Vector3 m_TargetPosition;
  private float m_TargetAngle;

  private float m_DirectionAngle;
  private bool m_IsArrived = false;

  private bool m_IsFollow = false;

  /// <summary>
  /// Multiplies every step; at -1 MoveTowards gets a negative distance and moves away from the
  /// target instead.
  /// </summary>
  private float m_Reverse = 1f;

  public void Init(float speed, OnArrivedEvent newCallbackFunction = null, float arrivedThreshold = k_ArrivedThreshold) {
    m_Speed = speed;
    m_CallbackFunction = newCallbackFunction;
    m_ArrivedThreshold = arrivedThreshold;
    // Init stops following, so isFollow must be set afterwards.
    isFollow = false;
  }

  public void ChangeSpeed(float speed) {
    m_Speed = speed;
  }

  public void ChangeThreshold(float value) {
    m_ArrivedThreshold = value;
  }

  public void SetReverseMove() {
    m_Reverse = -1;
  }

  public void SetForwardMove() {
    m_Reverse = 1;
  }

  private void SetTargetByMoveBoundary() {
    if( moveBoundaryTopLeft != null ) {
      // The top-left corner caps y from above and x from below; the bottom-right corner does the
      // reverse. An unassigned corner leaves its sides open.
      this.m_TargetPosition.y = Mathf.Min(this.m_TargetPosition.y, moveBoundaryTopLeft.position.y);
      this.m_TargetPosition.x = Mathf.Max(this.m_TargetPosition.x, moveBoundaryTopLeft.position.x);
    }

    if( moveBoundaryButtomRight != null ) {
      this.m_TargetPosition.y = Mathf.Max(this.m_TargetPosition.y, moveBoundaryButtomRight.position.y);
      this.m_TargetPosition.x = Mathf.Min(this.m_TargetPosition.x, moveBoundaryButtomRight.position.x);
    }
  }

  private void Update() {
    if( !isFollow ) {
      return;
    }

    if( m_IsArrived ) {
      // Arrival is reported one frame after it is detected; the argument is true when the followed
      // transform, not the fallback position, was the target.
      isFollow = false;
      if( m_CallbackFunction != null ) {
        m_CallbackFunction(targetTransform != null && targetTransform.gameObject.activeSelf);
      }
      return;
    }

    if( targetTransform != null && targetTransform.gameObject.activeSelf ) {
      this.m_TargetPosition = targetTransform.position + targetOffset;
    }
    else {
      if( secondFixedTargetPosition != Vector3.zero ) {
        this.m_TargetPosition = secondFixedTargetPosition;
      }
      else {
        return;
      }
    }

    SetTargetByMoveBoundary();

    // The check uses the clamped target, so a target outside the boundary counts as reached at the
    // boundary edge.
    if( Utils.IsArrived(transform.position, this.m_TargetPosition, m_ArrivedThreshold) ) {
      m_IsArrived = true;
      return;
    }

    var position = transform.position;
    if( directionType == DirectionType.Free ) {
      if( useSpeedYRate ) {
        // Scaling only the y step lets the two axes converge at different rates; this branch also
        // forces z to 0.
        transform.position = new Vector3(
          Mathf.MoveTowards(position.x, this.m_TargetPosition.x, m_Speed * m_Reverse * Time.deltaTime),
          Mathf.MoveTowards(position.y, this.m_TargetPosition.y, m_Speed * m_Reverse * Time.deltaTime * speedYRate),
          0
        );
      }
      else {
        transform.position = Vector3.MoveTowards(position, this.m_TargetPosition, m_Speed * m_Reverse * Time.deltaTime);
      }
    }
    else if( directionType == DirectionType.Eight ) {
      var direction = Vector3.zero;
      if( position.x < this.m_TargetPosition.x ) {
        direction += Vector3.right;
      }
      else if( position.x > this.m_TargetPosition.x ) {
        direction += Vector3.left;
      }

      if( position.y < this.m_TargetPosition.y ) {
        direction += Vector3.up;
      }
      else if( position.y > this.m_TargetPosition.y ) {
        direction += Vector3.down;
      }

      // Each axis moves by its share of the normalized direction. Example: a step of 1 on a
      // diagonal moves about 0.707 on each axis; once one axis matches, the other gets the full
      // step.
      var step = m_Speed * m_Reverse * Time.deltaTime;
      var unit = direction.normalized;
      transform.position = new Vector3(
        Mathf.MoveTowards(position.x, this.m_TargetPosition.x, Mathf.Abs(unit.x) * step),
        Mathf.MoveTowards(position.y, this.m_TargetPosition.y, Mathf.Abs(unit.y) * step),
        position.z
      );
    }
    else if( directionType == DirectionType.Four ) {
      var direction = Vector3.zero;
      var xDiff = Mathf.Abs(position.x - this.m_TargetPosition.x);
      var yDiff = Mathf.Abs(position.y - this.m_TargetPosition.y);

      switch( fourDirectionPriorityType ) {
        // Longer moves along the axis with the larger gap, with ties going to y; AxisX and AxisY
        // finish their own axis within the threshold before turning.
        case FourDirectionPriorityType.Longer:
          if( xDiff > yDiff ) {
            direction = Vector3.right * (position.x <= this.m_TargetPosition.x ? 1f : -1f);
          }
          else {
            direction = Vector3.up * (position.y <= this.m_TargetPosition.y ? 1f : -1f);
          }

          break;
        case FourDirectionPriorityType.AxisX:
          if( !Utils.IsArrived(position.x, this.m_TargetPosition.x, m_ArrivedThreshold) ) {
            direction = Vector3.right * (position.x <= this.m_TargetPosition.x ? 1f : -1f);
          }
          else {
            direction = Vector3.up * (position.y <= this.m_TargetPosition.y ? 1f : -1f);
          }

          break;
        case FourDirectionPriorityType.AxisY:
          if( !Utils.IsArrived(position.y, this.m_TargetPosition.y, m_ArrivedThreshold) ) {
            direction = Vector3.up * (position.y <= this.m_TargetPosition.y ? 1f : -1f);
          }
          else {
            direction = Vector3.right * (position.x <= this.m_TargetPosition.x ? 1f : -1f);
          }

          break;
      }

      // Aiming at the target's coordinate on the chosen axis only keeps the step on that axis and
      // stops it there.
      transform.position = Vector3.MoveTowards(position, position + direction * (direction.x != 0f ? xDiff : yDiff), m_Speed * m_Reverse * Time.deltaTime);
    }

    this.m_TargetAngle = Utils.CalAngleDegree(transform.position, this.m_TargetPosition);
    // The direction angle comes from this frame's displacement; the target angle is taken from the
    // new position.
    this.m_DirectionAngle = Utils.DirectionToAngle(transform.position - position);
  }

  private void OnDrawGizmosSelected() {
    Gizmos.color = Color.green;
    Gizmos.DrawWireSphere(this.m_TargetPosition, 0.05f);

    if( targetTransform != null ) {
      Gizmos.color = Color.blue;
      Gizmos.DrawWireSphere(targetTransform.position + targetOffset, m_ArrivedThreshold);
    }
  }

}
