/*
 * Shows one thunder spot made of three animated pieces: a warning ground mark, a ground mark used
 * during moves, and the strike. Reset hides all three.
 */
using UnityEngine;

public class AngeroThunder : MonoBehaviour
{
    public Animator thunerAnimator;
    public Animator groundAnimator;
    public Animator moveGroundAnimator;
    public AnimationPauseUtil animationPauseUtil;

    public void Reset()
    {
        thunerAnimator.gameObject.SetActive(false);
        groundAnimator.gameObject.SetActive(false);
        moveGroundAnimator.gameObject.SetActive(false);
    }

    public void StartGround()
    {
        groundAnimator.gameObject.SetActive(true);
        // The ground mark stays under AnimationPauseUtil until ResumeGround sets its speed to 1
        // and disables the util.
        animationPauseUtil.enabled = true;
    }

    public void StartGroundForMove()
    {
        moveGroundAnimator.gameObject.SetActive(true);
    }

    public void ResumeGround()
    {
        groundAnimator.speed = 1f;
        animationPauseUtil.enabled = false;
    }

    public void StartThunder(float normalizedTime)
    {
        thunerAnimator.gameObject.SetActive(true);
        // Starts the strike at normalizedTime, so 0.9 begins near the end of the clip.
        thunerAnimator.Play(0, 0, normalizedTime);
    }
}
