/*
 * Makes a UI Text's color bounce back and forth through loopColorArray (0,1,2,1,0,1,… for three
 * colors), either jumping to each entry or blending between neighbours. Awake shows entry 0 and
 * queues the next entry. Update then adds speed per second to m_CurrentValue and calls
 * SetNextColor each time it reaches 1. With fewer than two colors every method returns early.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextColorLooper : MonoBehaviour
{

	public float speed = 2f;
	public Color[] 	loopColorArray;
	public bool 	useSmooth = false;
	
	Text 	m_Text = null;
	float 	m_CurrentValue = 0;
	int 	m_CurrentIndex = 0;
	int 	m_IndexAdder = 0;
	
	Color 	m_ColorA;
	Color 	m_ColorB;

	// Use this for initialization
	void Awake ()
	{
		m_Text = GetComponent<Text>();
		
		if(loopColorArray.Length < 2)
			return;

		m_IndexAdder = 1;

		m_CurrentIndex = 0;
		m_ColorA = loopColorArray[m_CurrentIndex];
		m_Text.color = m_ColorA;
		
		SetNextColor();
	}
	
	void SetNextColor()
	{
		if(loopColorArray.Length < 2)
			return;

		// Bounce at either end: with 3 colors, index 3 becomes 1 going down, and index -1 becomes
		// 1 going up.
		if(m_CurrentIndex >= loopColorArray.Length)
		{
			m_CurrentIndex = loopColorArray.Length - 2;
			m_IndexAdder = -1;
		}
		else if(m_CurrentIndex < 0)
		{
			m_CurrentIndex = 1;
			m_IndexAdder = 1;
		}

		if(useSmooth)
		{
			// The previous target becomes the blend start, so each blend runs from the last shown
			// entry to the new one.
			m_ColorB = m_ColorA;
			m_ColorA = loopColorArray [m_CurrentIndex];
		}
		else
		{
			m_Text.color = loopColorArray[m_CurrentIndex];
		}

		m_CurrentIndex += m_IndexAdder;
		m_CurrentValue = 0;
	}

	// Update is called once per frame
	void Update ()
	{
		if(loopColorArray.Length < 2)
			return;

		m_CurrentValue += Time.deltaTime * speed;

		if(useSmooth)
		{
			// Color.Lerp clamps its factor, so overshooting 1 in one frame holds the target color.
			m_Text.color = Color.Lerp(m_ColorB, m_ColorA, m_CurrentValue);
		}

		if(m_CurrentValue >= 1f)
		{
			SetNextColor();
		}
	}
}
