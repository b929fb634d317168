/*
 * Drives an orthographic 2D camera. Each frame after Init it eases the zoom toward a target size,
 * follows a target with smoothing plus a look-ahead in its direction of travel, keeps the view
 * inside the map bounds and applies any shake. Following moves cameraParent, while shake moves
 * only the camera's own local position, so the two never overwrite each other. Awake sizes the
 * view and disables the camera; Init must run after StageManager has its map bounds and player.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraManager : SceneSingleton<CameraManager> {

	private const float k_BulletTimeZoomInScale = 0.87f;
	private const float k_BulletTimeZoomInTime = 0.26f;
	private const float k_BulletTimeZoomOutScale = 1f;
	private const float k_BulletTimeZoomOutTime = 0.02f;
	private const float k_DieSaturation = 0.4f;
	public const float k_BulletTimeMinSaturation = 0.365f;

	public int targetWidth = 640;			// 목표 폭
	public float pixelsToUnits = 100f;		// 픽셀당 유닛. 픽셀 y의 절반에 해당하는 이미지 유닛의 절반.
	public float moveDampingTime = 0.5f;		// 속도가 0에 도달하는 대략 시간
	public float zoomDampingTime = 0.5f;	// 속도가 0에 도달하는 대략 시간	
	public float lookAheadFactor = 10f;		// 타켓의 앞을 보는 정도
	public float lookAheadReturnSpeed = 1.5f; // 앞을 보는 속도를 0으로 수정하는 기본 속도
	public float lookAheadMoveThreshold = 0.01f; // 타겟 움직임이 이것보다 크면 앞을 향해 이동한다.
	public bool IsInsideBoundary = true;	// 맵 밖을 보지 않는지 체크

	public Transform cameraParent;			// 기본 위치의 부모 태그
	private Camera m_Camera;
	private Animator m_Animator;
	private Animator m_ParentAnimator;

	/// <summary>
	/// Captured in Awake; Init moves the parent back here and measures the reference view corners
	/// from it.
	/// </summary>
	private Vector3 m_OriginalPosition; // 기본 위치

	private Vector3 m_CurrentVelocity;				// 현재 타겟을 추격하는 속도
	private GameObject m_PlayerObject;
    
	private float m_OrthographicSizeRate;			// 원본 오쏘그래픽 사이즈의 배율. Ex) 0.5 = 원본 / 2, 2 = 원본 * 2
	private float m_MoveDampingTime;
	private float m_ZoomDampingTime;
	private float m_ZoomCurrentSpeed;

	private Vector2 m_BoundSize;					//bound의 크기
	private Vector3 m_BoundCenter;					//bound의 가운데
	private float m_BoundTop;						//bound의 벽
	private float m_BoundDown;						//bound의 바닥
	private float m_BoundLeft;						//bound의 왼쪽
	private float m_BoundRight;						//bound의 오른쪽
	private Grayscale m_Grayscale;
	private NoiseAndScratches m_NoiseAndScratches;
	private ColorCorrectionCurves m_ColorCorrectionCurves;
	private Colorful.Glitch m_Glitch;

	private Vector3 m_CameraTopRightPosition;		// 카메라가 보고 있는 우 상단 제일 끝(때문에 화면에 보이지 않음), 이건 원본 카메라로 추정
	private Vector3 m_OriginalCameraTopRightPosition;
	private Vector3 m_CameraBottomLeftPosition;
	private Vector3 m_OriginalCameraBottomLeftPosition;

	private Vector3 m_CurrentPosition; 				// 현재 위치
	private Vector3 m_LastTargetPosition; 			// 타겟의 마지막 위치
	private Vector3 m_LookAheadPosition;			// 타겟의 앞에 있는 위치
	private Vector3 m_Offset; 						// Y축 높이 차이(기본 1)

	private float m_DefaultOffsetY;

	// 카메라 흔들림
	private float m_ShakeIntensity;      // 진동 강도
	private float m_ShakeCurrentIntensity;      // 진동 강도
	private float m_ShakeTimer;         // Shake인지 판단하기 위함(time/duration)
	private float m_ShakeTime;           // 진동 지속 시간
	private float m_ShakeInterval;      // 진동 간격
	private float m_ShakeIntervalTimer;   
	private bool m_IsShakeShrink;		// 흔들리는 강도를 시간이 지날수록 작게 하는가?


	private bool m_IsStarted;

	public Transform targetTransform { get; set; }
	public float originalOrthographicSize { get; private set; }
	public Camera mainCamera { get { return m_Camera; } }

	void Awake () {
		m_Camera = GetComponent<Camera> ();
		m_Animator = GetComponent<Animator> ();
		m_ParentAnimator = transform.parent.GetComponent<Animator> ();

		m_Grayscale = GetComponent<Grayscale> ();
		m_NoiseAndScratches = GetComponent<NoiseAndScratches> ();
		m_ColorCorrectionCurves = GetComponent<ColorCorrectionCurves> ();
		m_Glitch = GetComponent<Colorful.Glitch> ();

		// 화면에 보이는 픽셀 숫자 계산
		int pixelHeight = Mathf.RoundToInt (targetWidth / (float)Screen.width * Screen.height);
		// 화면에 보이는 픽셀(x)의 반(=y/2)이 해당하는 유닛(이미지 픽셀 100당 1 유닛)의 절반
		m_Camera.orthographicSize = pixelHeight / pixelsToUnits / 2f;
		m_OriginalPosition = cameraParent.position;
		// Kept as the base size for zoom; e.g. a 1080×1920 screen with targetWidth 640 gives a
		// pixel height of round(1137.8) = 1138 and a size of 1138 / 100 / 2 = 5.69.
		originalOrthographicSize = m_Camera.orthographicSize;

		// 다른 씬에서 먼저 잡히지 않도록 액티브를 잠시 false로 선언
		SetCameraActive (false);
		m_DefaultOffsetY = 1f;

		// Keeps Update idle until Init has read the bounds and the target.
		m_IsStarted = false;
	}

	public void Init () {
		m_IsStarted = true;
		Bounds mapBounds = SceneSingleton<StageManager>.Instance.mapBounds;
		m_BoundTop = mapBounds.max.y;
		m_BoundDown = mapBounds.min.y;
		m_BoundLeft = mapBounds.min.x;
		m_BoundRight = mapBounds.max.x;
		m_BoundSize = mapBounds.size;
		m_BoundCenter = mapBounds.center;

		m_PlayerObject = SceneSingleton<StageManager>.Instance.playerObject;
		targetTransform = m_PlayerObject.transform;

		cameraParent.position = m_OriginalPosition;
		m_CurrentPosition = cameraParent.position;
		m_CurrentVelocity = Vector3.zero;

		m_MoveDampingTime = moveDampingTime;
		m_ZoomDampingTime = zoomDampingTime;
		m_LastTargetPosition = targetTransform.position;
		m_LookAheadPosition = Vector3.zero;

		m_Offset.y = m_DefaultOffsetY;
		// Only z comes from the current gap, so the camera keeps its depth relative to the target;
		// m_Offset.x is never assigned and stays zero.
		m_Offset.z = (cameraParent.position - targetTransform.position).z;

		m_Camera.orthographicSize = originalOrthographicSize;
		m_OrthographicSizeRate = 1f;

		m_ShakeTimer = 0f;
		m_ShakeIntervalTimer = 0f;

		// Measured after the parent is back at its start position and the size is reset, so these
		// corners are the reference that MoveCameraCornerPosition scales from.
		m_CameraTopRightPosition = m_Camera.ViewportToWorldPoint (new Vector3(1, 1, 0));
		m_CameraBottomLeftPosition = m_Camera.ViewportToWorldPoint (new Vector3(0, 0, 0));
		m_OriginalCameraTopRightPosition = m_CameraTopRightPosition;
		m_OriginalCameraBottomLeftPosition = m_CameraBottomLeftPosition;

		SetGrayscaleActive (false);
		Animation_Deactive();
	}

	// 기본 위치 변경: 기본 포인터를 올리고, 적이 보이도록 
	public void SetDefaultOffSetY (float offsetY) {
		m_DefaultOffsetY = offsetY;
		m_Offset.y = m_DefaultOffsetY;
	}

	// 카메라가 찍고 있는 이미지 출력 영역
	public Vector3 GetCameraViewMinRect () {
        return m_Camera.ViewportToWorldPoint(new Vector3(0, 0, 0));
	}

	// 카메라가 찍고 있는 이미지 출력 영역
	public Vector3 GetCameraViewMaxRect () {
        return m_Camera.ViewportToWorldPoint(new Vector3(1, 1, 0));
	}

	void Update () {
		if (!m_IsStarted) {
			return;
		}

	    // Zoom
		float orthographicSize = Mathf.SmoothDamp (m_Camera.orthographicSize, originalOrthographicSize * m_OrthographicSizeRate, ref m_ZoomCurrentSpeed, m_ZoomDampingTime);
		m_Camera.orthographicSize = orthographicSize;

		// Squared lengths avoid a square root; with 0.01 the target must move more than 0.01 units
		// in a frame. Example: a 0.05-unit step right with factor 10 puts the look-ahead 0.5 units
		// right. Once the target stops, the look-ahead shrinks toward zero by lookAheadReturnSpeed
		// units per second.
		if ((targetTransform.position - m_LastTargetPosition).sqrMagnitude > lookAheadMoveThreshold * lookAheadMoveThreshold) {
			m_LookAheadPosition = lookAheadFactor * (targetTransform.position - m_LastTargetPosition);
		} else {
			m_LookAheadPosition = Vector3.MoveTowards(m_LookAheadPosition, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
		}

		m_LastTargetPosition = targetTransform.position;

		Vector3 targetPosition = targetTransform.position + m_LookAheadPosition + m_Offset;
		Vector3 newPosition = Vector3.SmoothDamp (m_CurrentPosition, targetPosition, ref m_CurrentVelocity, m_MoveDampingTime);

		// Corners are computed for the unclamped position and the eased size, because the boundary
		// check below reads them.
		MoveCameraCornerPosition (newPosition, orthographicSize);

		if (IsInsideBoundary) {
			// Storing the clamped position makes the next SmoothDamp start from inside the bounds.
			m_CurrentPosition = newPosition + GetBoundaryExceedGap (newPosition);
		} else {
			m_CurrentPosition = newPosition;
		}
		
		cameraParent.position = m_CurrentPosition;

		SetShake ();
	}

	private void MoveCameraCornerPosition (Vector3 newPosition, float newOrthographicSize) {
		// Scales each reference corner's offset by the size ratio instead of asking the camera,
		// whose parent has not moved yet this frame; at half the original size the corners sit
		// half as far from newPosition.
		m_CameraBottomLeftPosition = newPosition + (m_OriginalCameraBottomLeftPosition - m_OriginalPosition) * (newOrthographicSize / originalOrthographicSize);
		m_CameraTopRightPosition = newPosition + (m_OriginalCameraTopRightPosition - m_OriginalPosition) * (newOrthographicSize / originalOrthographicSize);
	}

	/// <summary>
	/// Returns the shift to add to newPosition on each axis. When the map is larger than the view,
	/// a left or bottom overshoot is pushed back first, and only otherwise the right or top; a left
	/// bound of -10 with the view's left edge at -10.5 yields +0.5 on x. When the map is not larger
	/// on an axis, the gap centers the camera on the map center instead.
	/// </summary>
	private Vector3 GetBoundaryExceedGap (Vector3 newPosition) {
		Vector3 result = Vector3.zero;
		Vector3 cameraSize = m_CameraTopRightPosition - m_CameraBottomLeftPosition;

		// 맵이 카메라보다 크면
		if (m_BoundSize.x > cameraSize.x) {
			if (m_CameraBottomLeftPosition.x < m_BoundLeft) {
				result += Vector3.right * (m_BoundLeft - m_CameraBottomLeftPosition.x);
			} else if (m_CameraTopRightPosition.x > m_BoundRight) {
				result += Vector3.right * (m_BoundRight - m_CameraTopRightPosition.x);
			}
		} else {
			result += Vector3.right * (m_BoundCenter.x - newPosition.x);
		}
		if (m_BoundSize.y > cameraSize.y) {
			if (m_CameraBottomLeftPosition.y < m_BoundDown) {
				result += Vector3.up * (m_BoundDown - m_CameraBottomLeftPosition.y);
			} else if (m_CameraTopRightPosition.y > m_BoundTop) {
				result += Vector3.up * (m_BoundTop - m_CameraTopRightPosition.y);
			}
		} else {
			result += Vector3.up * (m_BoundCenter.y - newPosition.y);
		}

		return result;
	}

	/// <summary>
	/// Whenever the interval timer runs out, sets the camera's local position to a random point
	/// within the current intensity. With shrink on, intensity falls linearly with the time left:
	/// 0.2 over 0.5 seconds gives 0.1 at 0.25 seconds left. A timer of float.MaxValue is never
	/// counted down, so that shake lasts until StopShake.
	/// </summary>
	private void SetShake () {
		if (m_ShakeTimer <= 0) {
			return;
		}

		if (m_ShakeIntervalTimer <= 0) {
			m_ShakeIntervalTimer = m_ShakeInterval;
			if (m_IsShakeShrink) {
				m_ShakeCurrentIntensity = m_ShakeIntensity * m_ShakeTimer / m_ShakeTime;
			}
			transform.localPosition = Random.insideUnitCircle * m_ShakeCurrentIntensity;
		} else {
			m_ShakeIntervalTimer -= Time.deltaTime;
		}

		if (m_ShakeTimer < float.MaxValue) {
			m_ShakeTimer -= Time.deltaTime;
		}
		if (m_ShakeTimer <= 0) {
			transform.localPosition = Vector3.zero;
		}
	}

	public void ShakeDown (float time, float intensity) {
		transform.localPosition = new Vector3 (0, intensity * 2.5f);
		Shake (time, intensity, 0.017f, true);
		// Set after Shake, which zeroes this timer, so the initial upward offset of 2.5 ×
		// intensity holds for 2.5 intervals before jitter starts.
		m_ShakeIntervalTimer = m_ShakeInterval * 2.5f;
	}

	public void StopShake () {
		m_ShakeTimer = 0;
		transform.localPosition = Vector3.zero;
	}

	public void Shake (float time, float intensity, float interval = 0.017f, bool isShrink = true) {
		m_ShakeIntensity = intensity;
		m_ShakeCurrentIntensity = intensity;
		m_ShakeTime = time;
		m_ShakeTimer = time;
		m_ShakeInterval = interval;
		m_ShakeIntervalTimer = 0;
		m_IsShakeShrink = isShrink;
	}

	public void Shake (float time) {
		// The duration doubles as the intensity, so Shake(0.3) shakes for 0.3 seconds within a
		// 0.3-unit radius.
		Shake (time, time, 0.017f, true);
	}

	// 타겟 변경: 적 출현 시 
	public void ChangeTarget (Transform targetTransform, float moveDampingTime = 0.5f, float offsetY = 0f) {
		// Rebuilt from the default on each call, so extra offsets never accumulate.
		m_Offset.y = m_DefaultOffsetY;
		m_Offset.y += offsetY;

		EnemyController enemyController = targetTransform.GetComponent <EnemyController> ();
		this.targetTransform = enemyController == null ? targetTransform : enemyController.cameraTargetTransform;
		// Uses the followed transform's position, so the next frame sees no jump in look-ahead.
		m_LastTargetPosition = this.targetTransform.position;
		// Stays in effect until another ChangeTarget or Init.
		m_MoveDampingTime = moveDampingTime;
	}

	// 줌
	public void Zoom (float zoomRate, float zoomDampingTime = 0.5f) {
		// The inverse of zoomRate: Zoom(2) halves the orthographic size, and the bullet-time value
		// 0.87 gives about 1.149 times the original size.
		m_OrthographicSizeRate = 1f / zoomRate;
		m_ZoomDampingTime = zoomDampingTime;
	}

	public void ZoomIn_BulletTime () {
		Zoom (k_BulletTimeZoomInScale, k_BulletTimeZoomInTime);
		// Saturation is enabled without setting a value, so the value last passed to
		// SetSaturationValue applies.
		SetSaturationActive (true);
	}

	public void ZoomOut_BulletTime () {
		Zoom (k_BulletTimeZoomOutScale, k_BulletTimeZoomOutTime);
		SetSaturationActive (false);
	}

	// --------------------------- 컴포넌트 제어 ---------------------------
	public void SetCameraActive (bool value) {
		m_Camera.enabled = value;
	}

	public void SetGrayscaleActive (bool value) {
		// HelmetEffectManager can force grayscale on, overriding a false request.
		if (HelmetEffectManager.Instance.ScreenGraycale ()) {
			value = true;
		}
		m_Grayscale.enabled = value;
	}

	public void SetDieEffectActive () {
		m_Glitch.enabled = true;
		m_NoiseAndScratches.enabled = true;
		SetSaturationActive (true);
		SetSaturationValue (k_DieSaturation);

		m_Animator.enabled = true;
	}

	public void SetDieEffectDeactive () {
		m_Glitch.enabled = false;
		m_NoiseAndScratches.enabled = false;
		// Only the component is disabled; the 0.4 saturation value stays set on it.
		SetSaturationActive (false);
		m_Animator.enabled = false;
	}
	public void SetSaturationActive (bool isActive) {
		m_ColorCorrectionCurves.enabled = isActive;
	}

	public void SetSaturationValue (float value) {
		m_ColorCorrectionCurves.saturation = value;
	}

	public void Animation_Deactive () {
		// Each map animation method below re-enables the parent Animator before setting its
		// trigger, since this leaves it disabled.
		m_ParentAnimator.SetTrigger (MetaData.k_Hash_Idle);
		m_ParentAnimator.enabled = false;
	}

	// --------------------------- Map 별 애니메이션 ---------------------------
	// Jump Area Enter!
	public void Animation_ShootingMapIdle() {
		m_ParentAnimator.enabled = true;
		m_ParentAnimator.SetTrigger (MetaData.k_Hash_Idle);
	}

	// Jump Area Enter!
	public void Animation_ElevatorMapUp() {
		m_ParentAnimator.enabled = true;
		m_ParentAnimator.SetTrigger (MetaData.k_Hash_Open);
	}

	// Trigger Box Enter(in BossMap)
	public void Animation_ElevatorMapStay() {
		m_ParentAnimator.enabled = true;
		m_ParentAnimator.SetTrigger (MetaData.k_Hash_IdleFly);
	}

	// Enemy Die
	public void Animation_ElevatorMapClose() {
		m_ParentAnimator.enabled = true;
		m_ParentAnimator.SetTrigger (MetaData.k_Hash_Close);
	}

	/// <summary>
	/// White spheres mark the last computed view corners and yellow marks the point the camera is
	/// heading for.
	/// </summary>
	private void OnDrawGizmosSelected () {
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere (m_CameraTopRightPosition, 0.2f);
		Gizmos.DrawWireSphere (m_CameraBottomLeftPosition, 0.2f);

		// 다음 타겟 보는 위치
		if (targetTransform != null) {
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere (targetTransform.position + m_LookAheadPosition + m_Offset, 0.2f);
		}
	}

	public void OnDrawGizmos () {
		// The green rectangle is fixed in world space at these half extents, while the blue box
		// follows the live view size.
		float Horizontal = 3.4133334f;

		Gizmos.color = Color.green;
		Gizmos.DrawLine (new Vector3 (-Horizontal, -5.12f, 0), new Vector3 (Horizontal, -5.12f, 0));
		Gizmos.DrawLine (new Vector3 (-Horizontal, -5.12f, 0), new Vector3 (-Horizontal, 5.12f, 0));
		Gizmos.DrawLine (new Vector3 (Horizontal, 5.12f, 0), new Vector3 (-Horizontal, 5.12f, 0));
		Gizmos.DrawLine (new Vector3 (Horizontal, 5.12f, 0), new Vector3 (Horizontal, -5.12f, 0));

		Camera camera = GetComponent<Camera> ();

		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube (transform.position, new Vector3 (camera.orthographicSize * camera.aspect * 2, camera.orthographicSize * 2, 0));
	}
}
