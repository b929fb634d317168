/*
 * Wraps one AchievementManager.State for saving: GetObjectData writes it under the key
 * "achievementState", and the private constructor reads that same key back when the formatter
 * rebuilds the object.
 */
using System.Runtime.Serialization;

public class AchievementSaveData : ISerializable
{
	/// <summary>
	/// 업적 상태
	/// </summary>
	public AchievementManager.State achievementState;

	public AchievementSaveData(AchievementManager.State achievementState)
	{
		this.achievementState = achievementState;
	}
	public AchievementSaveData()
	{

	}

	private AchievementSaveData(SerializationInfo info, StreamingContext context)
	{
		achievementState = Global.TryGetValue_Struct<AchievementManager.State>(info, "achievementState");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("achievementState", achievementState);
	}
}
