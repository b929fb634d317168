/*
 * Runs Brock's ground-thunder effect over a fixed set of line segments. On Attack2,
 * SortCloseEletricLine orders the segments by distance from Brock. StartElectric then lets Update
 * switch them on in batches of up to eight every electricSpeed seconds, nearest first, until none
 * are left. RemoveAll stops the run and hides every segment. Init must supply the Brock before
 * sorting.
 */
using System;
using UnityEngine;

public class BrockElectricLineController : MonoBehaviour
{
    public BrockElectricLine[] elecLineArray;

    public Animator[] sparkArray;

    private Brock m_Brock;

    private Vector3 m_SortingCenterPoint;

    private float m_SortringDistance1;

    private float m_SortringDistance2;

    private bool m_IsRunning;

    private float m_ElapsedTime;

    private float m_ElecSpeed;

    /// <summary>
    /// Lines switched on per step. At 0.04 seconds per step, 40 lines are all active after five
    /// steps.
    /// </summary>
    private int m_OpenCountPerOneTime = 8;

    private int m_CurrentIndex;

    public void Init(Brock brock)
    {
        m_Brock = brock;
        m_IsRunning = false;
    }

    public void SortCloseEletricLine()
    {
        m_SortingCenterPoint = m_Brock.transform.position;
        // The comparer reads m_SortingCenterPoint, so that point is set first.
        Array.Sort(elecLineArray, CompareEletricLine);
    }

    private int CompareEletricLine(BrockElectricLine line1, BrockElectricLine line2)
    {
        m_SortringDistance1 = Vector3.Distance(line1.transform.position, m_SortingCenterPoint);
        m_SortringDistance2 = Vector3.Distance(line2.transform.position, m_SortingCenterPoint);
        return m_SortringDistance1.CompareTo(m_SortringDistance2);
    }

    public void StartElectric(float electricSpeed)
    {
        m_CurrentIndex = 0;
        m_IsRunning = true;
        // Starting the elapsed time at the full interval makes the first batch open on the next
        // Update.
        m_ElapsedTime = electricSpeed;
        m_ElecSpeed = electricSpeed;
        ShowSpark();
    }

    private void ShowSpark()
    {
        for (int i = 0; i < sparkArray.Length; i++)
        {
            Animator animator = sparkArray[i];
            // Each spark jumps to a randomly chosen line and starts at a random point in the first
            // half of its animation, so sparks do not flash in unison.
            animator.transform.position = elecLineArray[UnityEngine.Random.Range(0, elecLineArray.Length)].transform.position;
            animator.gameObject.SetActive(true);
            animator.Play(0, 0, UnityEngine.Random.Range(0f, 0.5f));
        }
    }

    public void StopEletric()
    {
        m_IsRunning = false;
    }

    private void Update()
    {
        if (!m_IsRunning)
        {
            return;
        }
        m_ElapsedTime += Time.deltaTime;
        if (!(m_ElapsedTime < m_ElecSpeed))
        {
            // Subtracting the interval, rather than resetting to zero, keeps the step rhythm
            // steady. Even a long frame still opens only one batch.
            m_ElapsedTime -= m_ElecSpeed;
            for (int i = 0; i < m_OpenCountPerOneTime; i++)
            {
                if (m_CurrentIndex >= elecLineArray.Length)
                {
                    // The run ends once every line is on. Lines stay active until RemoveAll.
                    StopEletric();
                    break;
                }
                elecLineArray[m_CurrentIndex].StartElec();
                m_CurrentIndex++;
            }
        }
    }

    public void RemoveAll()
    {
        StopEletric();
        for (int i = 0; i < elecLineArray.Length; i++)
        {
            elecLineArray[i].OnDeactive();
        }
    }
}
