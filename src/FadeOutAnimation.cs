/*
 * Passes fade-out callbacks on to the WitchIdol and hides this object after the fade, until
 * WitchIdol.ReStart calls Start again.
 */
using UnityEngine;

public class FadeOutAnimation : MonoBehaviour 
{
    public WitchIdol witchIdol;
    public Animator animator;

    public void Start()
    {
        gameObject.SetActive(true);
    }

    public void OnResetPosition()
    {
        witchIdol.OnResetPosition();
    }

    public void OnFinishFadeOut()
    {
        witchIdol.OnFinishFadeOut();
        gameObject.SetActive(false);
    }
}
