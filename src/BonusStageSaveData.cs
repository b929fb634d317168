/*
 * Holds a bonus-stage high score as an ObscuredInt in memory, writes it to the save as a plain int
 * under "highScore", and converts it back when loading.
 */
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

public class BonusStageSaveData : ISerializable
{
	/// <summary>
	/// 하이스코어
	/// </summary>
	public ObscuredInt highScore = 0;

	public BonusStageSaveData()
	{
	}

	private BonusStageSaveData(SerializationInfo info, StreamingContext context)
	{
		highScore = Global.TryGetValue_Struct<int>(info, "highScore");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("highScore", (int)highScore);
	}
}
