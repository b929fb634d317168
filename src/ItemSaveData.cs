/*
 * Keeps an item count as an ObscuredInt that starts at zero, writes it as a plain int under
 * "itemCount", and converts it back on load.
 */
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemSaveData : ISerializable
{
	public ObscuredInt itemCount = 0;

	public ItemSaveData(ObscuredInt count)
	{
		itemCount = count;
	}
	public ItemSaveData()
	{

	}

	private ItemSaveData(SerializationInfo info, StreamingContext context)
	{
		itemCount = Global.TryGetValue_Struct<int>(info, "itemCount");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("itemCount", (int)itemCount);
	}
}
