/*
 * Saves one Global.NewState value under "newState". The one-argument constructor sets the value
 * directly, while the parameterless one leaves the enum at its default.
 */
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuDialogueSaveData : ISerializable
{
	public Global.NewState newState;

	public MenuDialogueSaveData(Global.NewState newState)
	{
		this.newState = newState;
	}
	public MenuDialogueSaveData()
	{
	}

	private MenuDialogueSaveData(SerializationInfo info, StreamingContext context)
	{
		newState = Global.TryGetValue_Struct<Global.NewState>(info, "newState");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("newState", newState);
	}
}
