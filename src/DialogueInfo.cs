/*
 * Plain data record for one dialogue entry, built with the parameterless constructor or the
 * five-argument one.
 */
using UnityEngine;

public class DialogueInfo
{
		public string stageId;
		public string startPoint;
		public string dialogueType;
		public string characterName;
		public string characterExpression;
		public string messageTextId;
		public string clipName;
		public bool isFocus;
		public string shakeType;
		public string difficulty;

		public DialogueInfo()
		{

		}
		/// <summary>
		/// Leaves stageId, startPoint, clipName and shakeType null and isFocus false.
		/// </summary>
		public DialogueInfo(string dialogueType, string characterName, string characterExpression, string messageTextId, string difficulty)
		{
				this.dialogueType = dialogueType;
				this.characterName = characterName;
				this.characterExpression = characterExpression;
				this.messageTextId = messageTextId;
				this.difficulty = difficulty;
		}
}
