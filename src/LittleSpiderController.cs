/*
 * Spawns a burst of spiderCount little spiders from a start point, one every spiderMakeInterval.
 * Each spider goes to the next child of littleSpiderAttackPositionGroup, jittered and clamped
 * inside the shrunken player attack bounds. Init must run before StartMake so the start transform
 * and bounds are set; Update then spawns until the count runs out. The controller also serves
 * small-web requests from spiders by taking webs from the shared object pool.
 */
using UnityEngine;

public class LittleSpiderController : MonoBehaviour {

	public Transform littleSpiderAttackPositionGroup;
	public ObjectPool objectPool;
	public GameObject littleSpiderObject;
	public GameObject spiderWebObject;

	public Vector3 smallSpiderWebScale = new Vector3 (2, 2, 1);

	public int spiderCount = 6;
	public float spiderMakeInterval = 0.3f;
	public float spiderMakeRandomRange = 0.1f;
	public float spiderGoalRandomRange = 2.2f;
	public float boundReduce = 0.5f;

	Transform m_StartPosition;
	Bounds m_BoundsLimit;

	int[] m_LittleSpiderPositionIndexArray;
	int m_PositionIndex;
	bool m_IsInMake = false;
	float m_MakeElapsedTime = 0;
	int m_RemainMakeCount;

	/// <summary>
	/// Editor-only checks; with fewer children than spiderCount, GetGoalPosition wraps around and
	/// reuses positions.
	/// </summary>
	void OnValidate ()
	{
		if (littleSpiderAttackPositionGroup.childCount < spiderCount) {
			Debug.LogWarning ("littleSpiderAttackPositionGroup Length is Small, Recommand Bigger then spiderCount");
		}

		if (spiderMakeInterval <= 0.033f) {
			Debug.LogError ("Must Be makeInterval > 0.033");
		}
	}


	void Awake ()
	{
		// Sized once in Awake, so a later change to spiderCount does not resize it.
		m_LittleSpiderPositionIndexArray = new int[spiderCount];
		for (int i = 0; i < spiderCount; i++) {
			m_LittleSpiderPositionIndexArray [i] = i;
		}
	}

	public void Init (Transform startPosition)
	{	
		m_BoundsLimit = SceneSingleton<StageManager>.Instance.playerAttackBounds;
		// A negative Expand shrinks the bounds; it changes the total size, so each side moves in
		// by half of boundReduce (0.25 for 0.5).
		m_BoundsLimit.Expand (-boundReduce);
		m_StartPosition = startPosition;
	}

	public void StartMake ()
	{
		// Presetting to the interval makes the first spider appear on the next Update.
		m_MakeElapsedTime = spiderMakeInterval;
		m_IsInMake = true;

		//shuffle
		Utils.ShuffleArray (m_LittleSpiderPositionIndexArray);
		m_PositionIndex = 0;
		m_RemainMakeCount = spiderCount;
	}
		
	public void StopMake ()
	{
		m_IsInMake = false;
	}

	public void MakeSmallSpiderWeb (Vector3 position)
	{
		GameObject webObject = objectPool.GetObjectForType (spiderWebObject.name, position);
		HelgaSpiderWeb helgaWeb = webObject.GetComponent<HelgaSpiderWeb> ();

		helgaWeb.MakeAsSmallSpiderWeb (smallSpiderWebScale);
	}
		
	void Update ()
	{
		if (!m_IsInMake)
			return;

		m_MakeElapsedTime += Time.deltaTime;
		// Leftover time is kept, but at most one spider is made per frame even when a frame is
		// longer than the interval.
		if (m_MakeElapsedTime >= spiderMakeInterval) {
			m_MakeElapsedTime -= spiderMakeInterval;
			MakeLittleSpider ();
		}
	}

	void MakeLittleSpider ()
	{
		// Spawn jitter lies inside a circle of radius spiderMakeRandomRange.
		Vector2 randomPosition = UnityEngine.Random.insideUnitCircle * spiderMakeRandomRange;

		GameObject spiderObject = objectPool.GetObjectForType (littleSpiderObject.name, m_StartPosition.position + new Vector3 (randomPosition.x, randomPosition.y));
		var littleSpider = spiderObject.GetComponent<LittleSpider> ();
		littleSpider.Init (this, GetGoalPosition ());

		m_RemainMakeCount -= 1;
		if (m_RemainMakeCount <= 0) {
			StopMake ();
		}
	}

	Vector3 GetGoalPosition ()
	{
		// Wraps back to the first child when more goals are requested than there are children.
		if (m_PositionIndex >= littleSpiderAttackPositionGroup.childCount) {
			m_PositionIndex = 0;
			Debug.LogWarning ("m_PositionIndex Is Out of Index littleSpiderAttackPositionGroup.childCount");
		}

		Vector3 resultPosition = littleSpiderAttackPositionGroup.GetChild (m_PositionIndex).position;
		Vector3 randomPosition = UnityEngine.Random.insideUnitCircle * spiderGoalRandomRange;

		// z is forced to 0; for example a child at (3, 1) with offset (0.5, -2) gives (3.5, -1),
		// and then each axis is clamped into the bounds.
		resultPosition.z = 0f;
		resultPosition.x += randomPosition.x;
		resultPosition.y += randomPosition.y;

		resultPosition.x = Mathf.Clamp (resultPosition.x, m_BoundsLimit.min.x, m_BoundsLimit.max.x);
		resultPosition.y = Mathf.Clamp (resultPosition.y, m_BoundsLimit.min.y, m_BoundsLimit.max.y);

		m_PositionIndex += 1;
		return resultPosition;
	}
	
	public void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.blue;
		//draw Position
		for (int i = 0; i < littleSpiderAttackPositionGroup.childCount; i++) {
			// Shows each goal's jitter radius in the editor.
			Gizmos.DrawWireSphere (littleSpiderAttackPositionGroup.GetChild (i).position, spiderGoalRandomRange);
		}
	}
}
