/*
 * Acts as one main enemy built from several sub-enemies. It sums their hp for the HP bar and
 * forwards invincibility, wake-up, start and item drops to them. Sub-enemies report back through
 * Die. When every one has died, the stage is won, the camera target moves to the last one to die,
 * and a clear dialogue may follow. Init must run before play, because it registers this controller
 * with each sub-enemy.
 */
using System.Collections;
using UnityEngine;

public class EnemyController : EnemyObject
{
	[Header("EnemyController")]
	[Space]
	public EnemyObject[] subEnemyObjectArray;

	public BaseDoorController elevatorController;

	public bool autoShowClearDialogue;

	private int m_DieCount;

	protected bool m_UseBaseSetAndEnableItemDropFunction;

	public Transform lastDeadEnemyTransform
	{
		get;
		private set;
	}

	public Transform cameraTargetTransform
	{
		get;
		set;
	}

	/// <summary>
	/// Setting this also sets the same value on every sub-enemy.
	/// </summary>
	public override bool invincible
	{
		get
		{
			return base.invincible;
		}
		set
		{
			base.invincible = value;
			for (int i = 0; i < this.subEnemyObjectArray.Length; i++)
			{
				this.subEnemyObjectArray[i].invincible = value;
			}
		}
	}

	protected override void OnValidate()
	{
	}

	protected override void Awake()
	{
		// Hp starts at zero here and becomes the sub-enemies' total in Init. The balloon anchor
		// falls back to this object when there is no TextBalloonPosition child.
		this.hp = 0;
		this.m_Hp = 0;
		this.m_OriginalPosition = base.transform.position;
		this.ResetCameraTargetTransform();
		Transform textBalloon = base.transform.Find("TextBalloonPosition");
		if (textBalloon != null)
		{
			this.textBalloonTransform = textBalloon;
		}
		else
		{
			this.textBalloonTransform = base.transform;
		}
	}

	private void ResetCameraTargetTransform()
	{
		Transform cameraTarget = base.transform.Find("CameraTargetPosition");
		if (cameraTarget != null)
		{
			this.cameraTargetTransform = cameraTarget;
		}
		else
		{
			this.cameraTargetTransform = base.transform;
		}
	}

	/// <summary>
	/// Stops pending invokes and coroutines, resets each sub-enemy, links it back to this
	/// controller and adds its hp to the total. It then recenters the camera target and creates the
	/// HP bar.
	/// </summary>
	public override void Init()
	{
		base.CancelInvoke();
		base.StopAllCoroutines();
		this.hp = 0;
		for (int i = 0; i < this.subEnemyObjectArray.Length; i++)
		{
			this.subEnemyObjectArray[i].Init();
			this.subEnemyObjectArray[i].SetEnemyController(this);
			this.hp += this.subEnemyObjectArray[i].hp;
		}
		this.m_Hp = this.hp;
		this.m_DieCount = 0;
		this.m_EnemyType = EnemyType.Main;
		this.ResetCameraTargetTransform();
		this.SetCameraTargetPositionToCenterOfEnemyObjects();
		SceneSingleton<StageManager>.Instance.SetHpBar(base.gameObject, this.m_Hp, true);
	}

	/// <summary>
	/// Hits on the controller itself do nothing, because damage goes through the sub-enemies.
	/// </summary>
	public override bool OnHit(HitInfo info)
	{
		return false;
	}

	public override void SetAndEnableItemDrop(int normalHitDropCount, int damagedHitDropCount, int dieDropCount)
	{
		if (this.m_UseBaseSetAndEnableItemDropFunction)
		{
			base.SetAndEnableItemDrop(normalHitDropCount, damagedHitDropCount, dieDropCount);
			return;
		}
		int enemyCount = this.subEnemyObjectArray.Length;
		// Each sub-enemy gets the rounded-up share until the total runs out. For example, 5 drops
		// over 3 enemies gives a share of 2, handed out as 2, 2, 1. 7 drops gives a share of 3,
		// handed out as 3, 3, 1.
		int normalHitShare = Mathf.CeilToInt((float)normalHitDropCount / enemyCount);
		int normalHitGiven = 0;
		int normalHitDrop = 0;
		int damagedHitShare = Mathf.CeilToInt((float)damagedHitDropCount / enemyCount);
		int damagedHitGiven = 0;
		int damagedHitDrop = 0;
		int dieShare = Mathf.CeilToInt((float)dieDropCount / enemyCount);
		int dieGiven = 0;
		int dieDrop = 0;
		for (int i = 0; i < enemyCount; i++)
		{
			normalHitDrop = ((normalHitGiven + normalHitShare <= normalHitDropCount) ? normalHitShare : (normalHitDropCount - normalHitGiven));
			normalHitGiven += normalHitDrop;
			damagedHitDrop = ((damagedHitGiven + damagedHitShare <= damagedHitDropCount) ? damagedHitShare : (damagedHitDropCount - damagedHitGiven));
			damagedHitGiven += damagedHitDrop;
			dieDrop = ((dieGiven + dieShare <= dieDropCount) ? dieShare : (dieDropCount - dieGiven));
			dieGiven += dieDrop;
			this.subEnemyObjectArray[i].SetAndEnableItemDrop(normalHitDrop, damagedHitDrop, dieDrop);
		}
	}

	/// <summary>
	/// Counts every call. Once the count reaches the number of sub-enemies, it wins the stage and
	/// returns true. That holds on the call that reaches the count and on any later call.
	/// </summary>
	public bool Die(Transform enemyTransform, bool isEnemyDieFadeInOut, HitInfo info)
	{
		bool result = false;
		this.m_DieCount++;
		if (this.m_DieCount >= this.subEnemyObjectArray.Length)
		{
			result = true;
			this.lastDeadEnemyTransform = enemyTransform;
			this.SetCameraTargetTransform(enemyTransform);
			SceneSingleton<StageManager>.Instance.WinGame(isEnemyDieFadeInOut, info, enemyTransform);
			if (this.autoShowClearDialogue)
			{
				base.StartCoroutine(this.DisplayStageClearDialogue(isEnemyDieFadeInOut));
			}
		}
		return result;
	}

	private IEnumerator DisplayStageClearDialogue(bool isEnemyDieFadeInOut)
	{
		// A fade-out death waits 12 seconds before the dialogue, and any other death waits 1
		// second.
		if (isEnemyDieFadeInOut)
		{
			yield return new WaitForSeconds(12f);
		}
		else
		{
			yield return new WaitForSeconds(1f);
		}
		this.StartStageClearDialogue();
		yield break;
	}

	public override void WakeUp()
	{
		for (int i = 0; i < this.subEnemyObjectArray.Length; i++)
		{
			this.subEnemyObjectArray[i].WakeUp();
		}
	}

	public override void StartPlay()
	{
		for (int i = 0; i < this.subEnemyObjectArray.Length; i++)
		{
			this.subEnemyObjectArray[i].StartPlay();
		}
	}

	protected virtual void SetCameraTargetPositionToCenterOfEnemyObjects()
	{
		// Averages the sub-enemy positions. Without a CameraTargetPosition child, the target is
		// this object's own transform, so the controller itself is moved.
		if (this.subEnemyObjectArray.Length == 0)
		{
			return;
		}
		Vector3 center = Vector3.zero;
		for (int i = 0; i < this.subEnemyObjectArray.Length; i++)
		{
			center += this.subEnemyObjectArray[i].transform.position;
		}
		center /= this.subEnemyObjectArray.Length;
		this.cameraTargetTransform.position = center;
	}

	/// <summary>
	/// Points the camera and the text balloon at the enemy that died. The balloon uses that enemy's
	/// own balloon anchor when it is a MovingObject.
	/// </summary>
	private void SetCameraTargetTransform(Transform enemyTransform)
	{
		this.cameraTargetTransform = enemyTransform;
		MovingObject movingObject = enemyTransform.GetComponent<MovingObject>();
		if (movingObject != null)
		{
			this.textBalloonTransform = movingObject.textBalloonTransform;
		}
		else
		{
			this.textBalloonTransform = enemyTransform;
		}
	}

	/// <summary>
	/// Prefers the elevator assigned in the inspector and otherwise defers to the base lookup.
	/// </summary>
	public override BaseDoorController GetElevatorController(BaseDoorController controller)
	{
		if (this.elevatorController != null)
		{
			return this.elevatorController;
		}
		return base.GetElevatorController(controller);
	}
}
