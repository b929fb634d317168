/*
 * Plays the Rotoers body's sound effects from animation events. The provoke event plays its list
 * by index directly. The shared attack event asks the linked Rotoers which pattern is reserved and
 * plays the clip at that index from the matching list. An index past a list's end plays nothing.
 */
using UnityEngine;

public class RotoersSoundPlayer : MonoBehaviour
{
    public Rotoers rotoers;

    public AudioClip[] provokeClipArray;
    public AudioClip[] attack1ClipArray;
    public AudioClip[] attack2ClipArray;
    public AudioClip[] attack3ClipArray;
    public AudioClip[] attack4ClipArray;

    //======= Animation Event

    public void OnPlayProvokeSound( int index )
    {
        if( provokeClipArray.Length > index )
        {
            SoundManager.Instance.PlayEffect( provokeClipArray[index] );
        }
    }

    public void OnPlayAttackSound( int index )
    {
        // The pattern is read when the event fires, so the same animation event sounds different
        // per pattern; a pattern without a case plays nothing.
        switch( rotoers.reservedAttackPattern )
        {
        case Rotoers.AttackPattern.Attack1_ArmUp:
            PlayAttack1Sound( index );
            break;
        case Rotoers.AttackPattern.Attack2_FollowArm:
            PlayAttack2Sound( index );
            break;
        case Rotoers.AttackPattern.Attack3_ArmWhip:
            PlayAttack3Sound( index );
            break;
        case Rotoers.AttackPattern.Attack4_CircleArm:
            PlayAttack4Sound( index );
            break;
        }
    }

    private void PlayAttack1Sound( int index )
    {
        if( attack1ClipArray.Length > index )
        {
            SoundManager.Instance.PlayEffect( attack1ClipArray[index] );
        }
    }

    private void PlayAttack2Sound( int index )
    {
        if( attack2ClipArray.Length > index )
        {
            SoundManager.Instance.PlayEffect( attack2ClipArray[index] );
        }
    }

    private void PlayAttack3Sound( int index )
    {
        if( attack3ClipArray.Length > index )
        {
            SoundManager.Instance.PlayEffect( attack3ClipArray[index] );
        }
    }

    private void PlayAttack4Sound( int index )
    {
        if( attack4ClipArray.Length > index )
        {
            SoundManager.Instance.PlayEffect( attack4ClipArray[index] );
        }
    }
}
