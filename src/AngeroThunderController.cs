/*
 * Coordinates the thunder spots by shuffling the array and using its first count entries.
 * StartThunder stages ground warnings, then strikes, in a coroutine. StartMoveGround must come
 * before StartMoveThunder, because only the ground call shuffles, so the strikes land on the spots
 * it chose. Reset stops the coroutine and hides every spot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AngeroThunderController : MonoBehaviour
{
    public AngeroThunder[] thunderArray;

    private float m_GroundAnimationLength = 3.3f;
    private float m_ThunderAnimationLength = 3f;
    private float m_ThunderFireDelay = 1f;

    public void Init()
    {
        Reset();
    }

    public void StartThunder(int count)
    {
        Reset();

        thunderArray.Shuffle();

        StartCoroutine(StartThunderWithDelay(count));
    }

    public void StartMoveGround(int count)
    {
        Reset();

        thunderArray.Shuffle();
        for (var i = 0; i < count; i++)
        {
            thunderArray[i].StartGroundForMove();
        }
    }

    public void StartMoveThunder(int count)
    {
        for (var i = 0; i < count; i++)
        {
            thunderArray[i].StartThunder(0.9f);
        }
    }

    private IEnumerator StartThunderWithDelay(int count)
    {
        // Warnings are spread over 2.3 s: with count 5, one every 0.46 s, then a 1 s wait before
        // the strikes.
        var delay = (m_GroundAnimationLength - m_ThunderFireDelay) / count;
        for (var i = 0; i < count; i++)
        {
            thunderArray[i].StartGround();
            yield return new WaitForSeconds(delay);
        }

        yield return new WaitForSeconds(m_ThunderFireDelay);
        
        // Strikes come at most 0.1 s apart; with count 5, 3 / 5 = 0.6, so 0.1 is used.
        delay = Mathf.Min(m_ThunderAnimationLength / count, 0.1f);
        for (var i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(delay);
            thunderArray[i].StartThunder(0f);
            thunderArray[i].ResumeGround();
        }
    }

    public void Reset()
    {
        StopAllCoroutines();

        for(var i = 0; i < thunderArray.Length; i++)
        {
            thunderArray[i].Reset();
        }
    }
}
