/*
 * Shows a heart object and forwards its full-heart signal to a callback. StartHeart must run
 * before OnFullHeart, which invokes the stored callback.
 */
using UnityEngine;

public class SachikaFinishHeart : MonoBehaviour
{
    public delegate void OnFullHeartCallback();
    private OnFullHeartCallback m_FullHeartCallback;

    public void Init()
    {
	    gameObject.SetActive(false);
    }

    public void StartHeart(OnFullHeartCallback fullHeartCallback)
    {
	    gameObject.SetActive(true);

	    m_FullHeartCallback = fullHeartCallback;
    }

    public void OnFullHeart()
    {
	    m_FullHeartCallback.Invoke();
    }

    public void OnDeactive()
    {
	    gameObject.SetActive(false);
    }
}
