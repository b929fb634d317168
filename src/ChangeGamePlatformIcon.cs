/*
 * On Awake, sets this image to the Android icon sprite and resizes it to that sprite.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ChangeGamePlatformIcon : MonoBehaviour 
{
	public Sprite androidIcon;
	public Sprite iOSIcon;

	private Image m_Image;

	void Awake () 
	{
        m_Image = GetComponent<Image>();

        m_Image.sprite = androidIcon;
        m_Image.SetNativeSize();
    }
}
