/*
 * Plays the Rotoers arm's attack sound effects from animation events, with each event's index
 * argument choosing a clip list. Attack1 and Attack3 events pick a random clip from the matching
 * list and stay silent when it is empty. Attack2 and Attack4 events play the clip at the given
 * index only when the list is long enough. Attack4 goes through the no-overlap playback call with
 * 5 as its extra argument.
 */
using UnityEngine;

/// <summary>
/// Rotoers(Large) 공격 중에 나는 소리를 재생시킴
/// </summary>
public class RotoersArmSoundPlayer : MonoBehaviour
{
    public AudioClip[] attack1_0ClipArray; // 필요 없을 수도 있음.
    public AudioClip[] attack1_1ClipArray; // 필요 없을 수도 있음
    public AudioClip[] attack2ClipArray;

    //Animation attack3
    public AudioClip[] attack3_0ClipArray; // 위로 올라갈 때 재생
    public AudioClip[] attack3_1ClipArray; // 아래로 내려갈 때 재생
    public AudioClip[] attack3_2ClipArray; // 땅 바닥에 닿았을 때 재생. 터지는 소리.

    public AudioClip[] attack4ClipArray;

    //===================

#region Animation Event

    public void OnPlayAttack1Sound(int index)
    {
        // Index 0 selects the first list; any other value, negative included, selects the second.
        if ( 0 == index )
        {
            if (attack1_0ClipArray.Length > 0)
            {
                SoundManager.Instance.PlayEffect(attack1_0ClipArray[Random.Range(0, attack1_0ClipArray.Length)]);
            }
        }
        else
        {
            if (attack1_1ClipArray.Length > 0)
            {
                SoundManager.Instance.PlayEffect(attack1_1ClipArray[Random.Range(0, attack1_1ClipArray.Length)]);
            }
        }
    }

    public void OnPlayAttack2Sound( int index )
    {
        // The clip is chosen by position, not at random, and an index past the end plays nothing.
        if( attack2ClipArray.Length > index )
        {
            SoundManager.Instance.PlayEffect( attack2ClipArray[index] );
        }
    }

    public void OnPlayAttack3Sound( int index )
    {
        // 0 and 1 pick their own lists; any other index falls through to the ground-impact list.
        if ( 0 == index )
        {
            if ( attack3_0ClipArray.Length > 0 )
            {
                SoundManager.Instance.PlayEffect( attack3_0ClipArray[Random.Range( 0, attack3_0ClipArray.Length )] );
            }
        }
        else if ( 1 == index )
        {
            if ( attack3_1ClipArray.Length > 0 )
            {
                SoundManager.Instance.PlayEffect( attack3_1ClipArray[Random.Range( 0, attack3_1ClipArray.Length )] );
            }
        }
        else
        {
            if ( attack3_2ClipArray.Length > 0 )
            {
                SoundManager.Instance.PlayEffect( attack3_2ClipArray[Random.Range( 0, attack3_2ClipArray.Length )] );
            }
        }
    }

    public void OnPlayAttack4Sound( int index )
    {
        if( attack4ClipArray.Length > index )
        {
            SoundManager.Instance.PlayEffectNoOverlap( attack4ClipArray[index], 5f );
        }
    }

#endregion
}
