/*
 * A thrown bomb that slides with drag, bounces on a simulated height axis, blinks faster as its
 * fuse runs down and explodes when the fuse reaches zero. Init resets all motion and fuse state.
 * Update runs the fuse, the motion and the draw order until StartDie. StartDie plays four
 * staggered explosions, calls the start-die callback once and then deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickBomb : BaseObject
{
    protected const float k_MinSpeed = 0.3f;
	public const float k_LinearDrag = 2.5f;
	private const float k_AngularDrag = 0.6f;
	
	/// <summary>
	/// Fraction of the landing speed kept on each bounce: falling at 5 units per second rebounds at
	/// 1.5.
	/// </summary>
	private const float k_HeightBounciness = 0.3f;
	private const float k_HeightMaxBounceCount = 4;
	private const float k_HeightGravity = 9.8f;
	
    /// <summary>
    /// Paired by index with the Y array to give four explosion points around the bomb.
    /// </summary>
    private static readonly float[] explosionOffsetXArray = { -0.2f, 0.2f, -0.2f, 0.2f };
	private static readonly float[] explosionOffsetYArray = { 0.2f, -0.2f, -0.2f, 0.2f };
	
	private const float k_FloorAngularDragMultiply = 5;
	
	private const float k_ExplosionInterval = 0.05f;
	private const float k_BlinkPhase1StartTime = 3.0f;
	private const float k_BlinkPhase1Delay = 0.4f;
	private const float k_BlinkPhase2StartTime = 1.5f;
	private const float k_BlinkPhase2Delay = 0.2f;
	private const float k_BlinkPhase3StartTime = 0.5f;
	private const float k_DangerColorDelay = 0.1f;

	
	/// <summary>
	/// The body is raised to show height while the object's own position stays on the ground point;
	/// the shadow only rotates.
	/// </summary>
	public Transform bodyTransform;
	public Transform shadowTransform;
	
	public Sprite blinkSprite;

	public AudioClip bounceClip;
	public AudioClip[] explosionClipArray;
	public AudioClip readyClip;
	
	public float fuseTime = 1.0f;

	protected System.Action<StickBomb> m_StartDieCallback;

	private float m_FuseTimer;

	private int m_BlinkPhase;

	private Sprite m_NormalSprite;
	private SpriteRenderer m_SpriteRenderer;

	private Vector3 m_Direction;
	
	private float m_Speed;
	
	private float m_HeightSpeed;
	private float m_AngularSpeed;

	private int m_HeightBoundCount;
	

	protected bool m_IsDie;
	

	protected override void Awake()
	{
		base.Awake();
		
		m_SpriteRenderer = bodyTransform.GetComponent<SpriteRenderer>();
		m_NormalSprite = m_SpriteRenderer.sprite;
	}

	protected override void OnValidate()
	{
		base.OnValidate();
	}

	public virtual void Init(Vector3 position, Vector3 direction, float speed, float height = 0.0f, float heightSpeed = 0.0f, float angularSpeed = 0.0f)
	{
		base.Init();
		
		transform.position = position;
		m_Direction = direction;
        m_Speed = speed;

		bodyTransform.localPosition = Vector3.up * height;
        
		m_HeightSpeed = heightSpeed;
		m_HeightBoundCount = 0;
		
		m_AngularSpeed = angularSpeed;

		m_BlinkPhase = 0;
		
		m_FuseTimer = fuseTime;

		m_IsDie = false;
	}
	
	public void SetStartDieCallback(System.Action<StickBomb> startDieCallback)
	{
		m_StartDieCallback = startDieCallback;
	}

	void Update () 
    {
        if (m_IsDie)
		{
			return;
		}

	    UpdateFuseTimer();
	    UpdateMove();
		ChangeSortingOrder();
    }

    private void UpdateFuseTimer()
    {
        // StartDie is reached on the first frame after the timer reaches zero, and it sets
        // m_IsDie, which stops Update.
        if (m_FuseTimer <= 0.0f)
        {
            StartDie();
        }
        else
        {
	        SetBlinkPhase();
	        m_FuseTimer -= Time.deltaTime;
        }
    }

    private void UpdateMove()
	{
		// Below k_MinSpeed, sliding stops outright instead of decaying forever. Each frame scales
		// speed by 1 - 2.5·dt, so the distance covered is about the initial speed divided by 2.5,
		// which StickBombController relies on.
		if (m_Speed > k_MinSpeed)
		{
			transform.Translate(m_Direction * m_Speed * Time.deltaTime);
			m_Speed *= (1.0f - k_LinearDrag * Time.deltaTime);
		}


		if (m_HeightBoundCount < k_HeightMaxBounceCount)
		{
			bodyTransform.localPosition += Vector3.up * m_HeightSpeed * Time.deltaTime;
			m_HeightSpeed -= k_HeightGravity * Time.deltaTime;

			// On landing, m_HeightSpeed is negative; adding its magnitude times 1.3 flips it, so
			// -5 becomes 1.5.
			if (bodyTransform.localPosition.y <= 0)
			{
				if (m_HeightBoundCount == 0)
				{
					// Only the first landing plays a sound.
					SoundManager.Instance.PlayEffect(bounceClip);
				}
				
				m_HeightBoundCount++;
				
				bodyTransform.localPosition = Vector3.zero;

				var velocity = Mathf.Abs(m_HeightSpeed);
				m_HeightSpeed += velocity * (1.0f + k_HeightBounciness);
				
			} 
		}
		else
		{
			// After the last bounce the spin is damped harder, by 3 per second on top of the usual
			// drag.
			m_AngularSpeed *= (1.0f - 3.0f * Time.deltaTime);
		}

		bodyTransform.Rotate(Vector3.forward * m_AngularSpeed * Time.deltaTime);
		shadowTransform.Rotate(Vector3.forward * m_AngularSpeed * Time.deltaTime);
		m_AngularSpeed *= (1.0f - k_AngularDrag * Time.deltaTime);
	}

	protected override void StartDie()
	{
		// Prevents a second explosion and a second callback.
		if (m_IsDie)
		{
			return;
		}

		m_IsDie = true;
	
		base.StartDie();
		
		StartCoroutine(StartExplosion());
		
		if (m_StartDieCallback != null)
		{
			m_StartDieCallback.Invoke(this);
			// Cleared so the callback fires at most once for each SetStartDieCallback.
			m_StartDieCallback = null;
		}
	}

	IEnumerator StartExplosion()
	{
		SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.3f, 0.017f, true);
		SoundManager.Instance.PlayEffect(explosionClipArray[Random.Range(0, explosionClipArray.Length)]);

		Vector3 offset = Vector3.zero;
		// Four blasts 0.05 seconds apart, so the bomb deactivates about 0.2 seconds after dying.
		for (int i = 0; i < explosionOffsetXArray.Length; ++i)
		{
			offset.x = explosionOffsetXArray[i];
			offset.y = explosionOffsetYArray[i];
			SceneSingleton<ExplosionManager>.Instance.StartStickBombExplosion(transform.position + offset);
			yield return new WaitForSeconds(k_ExplosionInterval);
		}

		OnDeactive();
	}

	private void ChangeSortingOrder()
	{
		// Lower objects draw on top: y 2.5 gives order -250, and y -1 gives 100.
		m_SpriteRenderer.sortingOrder = (int)(transform.position.y * -100);
	}

	private void SetNormalColor()
	{
		m_SpriteRenderer.sprite = m_NormalSprite;
	}

	private void SetRedColor()
	{
		m_SpriteRenderer.sprite = blinkSprite;
	}

	private void BlinkDangerColor()
	{
		// Restarting the revert timer keeps each flash 0.1 seconds long even when flashes overlap.
		CancelInvoke("SetNormalColor");
		
		SetRedColor();
		Invoke("SetNormalColor", k_DangerColorDelay);
	}

	private void StartBlinkDangerColor(float delay)
	{
		// Cancelling first keeps only one repeating blink running when the rate changes.
		CancelInvoke("BlinkDangerColor");
		
		InvokeRepeating("BlinkDangerColor", 0.0f, delay);
	}

	private void StopBlinkAndSetRedColor()
	{
		CancelInvoke("BlinkDangerColor");
		CancelInvoke("SetNormalColor");
		
		SetRedColor();
	}

	/// <summary>
	/// The else-if chain advances at most one phase per call. Phase 3 stops blinking, holds the
	/// blink sprite and plays the ready sound. With fuseTime 1, phase 1 starts on the first frame
	/// and phase 2 on the next.
	/// </summary>
	private void SetBlinkPhase()
	{
		if (m_BlinkPhase == 0 && m_FuseTimer <= k_BlinkPhase1StartTime)
		{
			m_BlinkPhase = 1;
			StartBlinkDangerColor(k_BlinkPhase1Delay);
		}
		else if (m_BlinkPhase == 1 && m_FuseTimer <= k_BlinkPhase2StartTime)
		{
			m_BlinkPhase = 2;
			StartBlinkDangerColor(k_BlinkPhase2Delay);
		}
		else if (m_BlinkPhase == 2 && m_FuseTimer <= k_BlinkPhase3StartTime)
		{
			m_BlinkPhase = 3;
			StopBlinkAndSetRedColor();

			SoundManager.Instance.PlayEffectNoOverlap(readyClip, 0.5f);
		}
	}
}
