/*
 * Holds a weapon's Global.WeaponState, the DateTime its development started and an obscured
 * next-upgrade count, and saves the count as a plain int.
 */
using System;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

public class WeaponSaveData : ISerializable
{
	/// <summary>
	/// 무기 상태
	/// </summary>
	public Global.WeaponState state;

	/// <summary>
	/// 무기 개발 시작 시간
	/// </summary>
	public DateTime developStartTime;

	/// <summary>
	/// 다음에 언락될 무기 업그레이드 수
	/// </summary>
	public ObscuredInt nextUpgradeCount;


	public WeaponSaveData()
	{
	}

	/// <summary>
	/// SerializationInfo looks values up by name, so only the key strings have to match
	/// GetObjectData, not the order of the reads.
	/// </summary>
	private WeaponSaveData(SerializationInfo info, StreamingContext context)
	{
		state = Global.TryGetValue_Struct<Global.WeaponState>(info, "state");

		developStartTime = Global.TryGetValue_Struct<DateTime>(info, "developStartTime");

		nextUpgradeCount = Global.TryGetValue_Struct<int>(info, "nextUpgradeCount");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("state", state);

		info.AddValue("developStartTime", developStartTime);

		info.AddValue("nextUpgradeCount", (int)nextUpgradeCount);
	}
}
