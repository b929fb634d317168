/*
 * Indicator sprite that turns red when the gig fires or a Bomb leaves its trigger, and green when
 * an active, enabled Bomb enters.
 */
using UnityEngine;

public class GigLightController : MonoBehaviour 
{
	public Sprite redSprite;
	public Sprite greenSprite;
	
	private SpriteRenderer m_Sprite;
	
	private void Awake() {
		m_Sprite = GetComponent<SpriteRenderer>();
	}
	
	public void GigFired()
	{
		m_Sprite.sprite = redSprite;
	}
	
	void OnTriggerEnter2D( Collider2D collision ) 
	{
		if( collision.CompareTag("Bomb") && collision.isActiveAndEnabled )
		{
			m_Sprite.sprite = greenSprite;
		}
	}
	
	void OnTriggerExit2D( Collider2D collision ) 
	{
		// Exit does not check isActiveAndEnabled.
		if( collision.CompareTag("Bomb") )
		{
			m_Sprite.sprite = redSprite;
		}
	}
}
