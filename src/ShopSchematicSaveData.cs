/*
 * Holds a purchase count as an ObscuredInt that starts at zero and serializes it as a plain int
 * under "buyCount".
 */
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopSchematicSaveData : ISerializable
{
	/// <summary>
	/// 샵 스키매틱 유효성 체크
	/// </summary>
	public ObscuredInt buyCount = 0;

	/// <summary>
	/// The parameter is an ObscuredInt, so a plain int argument converts to it implicitly.
	/// </summary>
	public ShopSchematicSaveData(ObscuredInt buyCount)
	{
		this.buyCount = buyCount;
	}
	public ShopSchematicSaveData()
	{

	}

	private ShopSchematicSaveData(SerializationInfo info, StreamingContext context)
	{
		buyCount = Global.TryGetValue_Struct<int>(info, "buyCount");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("buyCount", (int)buyCount);
	}
}
