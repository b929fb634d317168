/*
 * Tells the parent MiniMine when the player leaves this child trigger, which turns the mine's
 * physics on.
 */
using UnityEngine;

public class MiniMineTrigger : MonoBehaviour {
	
	private MiniMine m_MiniMine;

    void Awake()
    {
        m_MiniMine = GetComponentInParent<MiniMine>();
    }

   private void OnTriggerExit2D(Collider2D other) 
	{
        if(!other.isActiveAndEnabled)
			return;

        if(other.CompareTag("Player"))
			m_MiniMine.OnPlayerExitTrigger();
	}

}
