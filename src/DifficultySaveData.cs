using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Holds the last stage, chapter and gear choices; the string fields start empty rather than null.
/// </summary>
public class DifficultySaveData : ISerializable
{
	/// <summary>
	/// 마지막 플레이한 스테이지 id
	/// </summary>
	public ObscuredString stageId = string.Empty;

	/// <summary>
	/// 마지막으로 플레이한 챕터 ID, 프리셋 때문에 추가
	/// </summary>
	public ObscuredString chapterId = string.Empty;

	/// <summary>
	/// 방어구
	/// </summary>
	public ObscuredString helmetId = string.Empty;

	/// <summary>
	/// 1차 무기
	/// </summary>
	public ObscuredString primaryWeaponId = string.Empty;

	/// <summary>
	/// 2차 무기
	/// </summary>
	public ObscuredString secondaryWeaponId = string.Empty;

	/// <summary>
	/// 사치카 쿠폰 개수
	/// </summary>
	public ObscuredInt sachikaCoupon;


	public DifficultySaveData()
	{
	}

	/// <summary>
	/// The read order differs from the write order, which is harmless because fields are looked up
	/// by name.
	/// </summary>
	private DifficultySaveData(SerializationInfo info, StreamingContext context)
	{
		sachikaCoupon = Global.TryGetValue_Struct<int>(info, "sachikaCoupon");

		stageId = Global.TryGetValue_Class<string>(info, "stageId");

		chapterId = Global.TryGetValue_Class<string>(info, "chapterId");

		helmetId = Global.TryGetValue_Class<string>(info, "helmetId");

		primaryWeaponId = Global.TryGetValue_Class<string>(info, "primaryWeaponId");

		secondaryWeaponId = Global.TryGetValue_Class<string>(info, "secondaryWeaponId");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("sachikaCoupon", (int)sachikaCoupon);

		// ToString turns each obscured string into a plain string for storage.
		info.AddValue("stageId", stageId.ToString());

		info.AddValue("chapterId", chapterId.ToString());

		info.AddValue("helmetId", helmetId.ToString());

		info.AddValue("primaryWeaponId", primaryWeaponId.ToString());

		info.AddValue("secondaryWeaponId", secondaryWeaponId.ToString());
	}
}
