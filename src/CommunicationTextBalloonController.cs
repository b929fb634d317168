/*
 * Owns the upper and lower balloons, routes each line to one of them and sends the other to the
 * back. Load must run before StartTextBalloon, because portraits are looked up by
 * "<character>_<expression>". The Show coroutines are started on this component, so Init and
 * CloseTextBalloons also cancel a pending speaker change.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommunicationTextBalloonController : MonoBehaviour {

	public enum Direction {
		Upper,
		Lower
	}
	
	public CommunicationTextBalloon upperTextBalloon, lowerTextBAlloon;
	
	private Dictionary<string, Sprite> m_ProfileSprites;
	
	public void Load()
	{
		m_ProfileSprites = new Dictionary<string, Sprite>();
		
		// If sprite names repeat, the last one loaded wins.
		var sprites = Resources.LoadAll<Sprite>("Ui/Profiles");
		for (int i=0; i<sprites.Length; i++)
		{
			m_ProfileSprites[sprites[i].name] = sprites[i];
		}	
	}
	
	public void Init()
	{
		StopAllCoroutines();
		
		upperTextBalloon.Init();
		lowerTextBAlloon.Init();
	}
	
	public void StartTextBalloon(Direction direction, string characterName, string characterExpression, string message, bool isRed, string shakeType)
	{						
		if (string.IsNullOrEmpty(characterExpression))
		{
			characterExpression = "Normal";
		}
				
		var spriteName = characterName + "_" + characterExpression;
		// The dictionary indexer throws if Load has not run or no sprite has this name. For
		// example, "Ulrich" with no expression needs a sprite named "Ulrich_Normal".
		var profileSprite = m_ProfileSprites[spriteName];
		var displayName = GameData.Instance.text["Dialogue_CharacterName_" + characterName];
		
		
		if (direction == Direction.Upper)
		{			
			StartCoroutine(upperTextBalloon.Show(direction, profileSprite, displayName, message, isRed, shakeType));
			lowerTextBAlloon.ToBack();
		}
		else
		{
			upperTextBalloon.ToBack();
			StartCoroutine(lowerTextBAlloon.Show(direction, profileSprite, displayName, message, isRed, shakeType));
		}
	}
	
	public void StartTextBalloon(string characterName, string characterExpression, string message, string shakeType = "")
	{
		// The player character always speaks from the lower balloon in normal colour. For example,
		// a playerId of 2 looks up "Hero2_Normal" and "Dialogue_CharacterName_Hero2".
		if (characterName == "Hero")
		{			
			characterName += Global.Instance.playerId; //캐릭터 ID
			StartTextBalloon(Direction.Lower, characterName, characterExpression, message, false, shakeType);
		}
		else 
		{
			// Every other character uses the upper balloon, and only these two names are shown
			// red.
			var isRed = (characterName == "Ulrich" || characterName == "Pascal") ? true : false;
			StartTextBalloon(Direction.Upper, characterName, characterExpression, message, isRed, shakeType);
		}
	}
	
	public void CloseTextBalloons()
	{
		StopAllCoroutines();
		
		upperTextBalloon.Close();
		lowerTextBAlloon.Close();
	}
}
