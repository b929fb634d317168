using System;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Each field is written under a fixed name in GetObjectData and read back under the same name in
/// the private constructor, so renaming a field name string orphans values in existing saves.
/// </summary>
public class ResourceSaveData : ISerializable
{
	/// <summary>
	/// 총 골드
	/// </summary>
	public ObscuredInt totalGold;

	/// <summary>
	/// 铂金币
	/// </summary>
	public ObscuredInt platinumCoin;

	/// <summary>
	/// 현금券
	/// </summary>
	public ObscuredInt cashCoin;

	/// <summary>
	/// 体力
	/// </summary>
	public ObscuredInt fuel;

	/// <summary>
	/// Kept as a plain DateTime, not an obscured type, so it is written and read directly without a
	/// cast.
	/// </summary>
	public DateTime fuelChargeTime;

	/// <summary>
	/// 经验值
	/// </summary>
	public ObscuredInt exp;

	/// <summary>
	/// 等级
	/// </summary>
	public ObscuredInt level;


	/// <summary>
	/// 游戏时间(초)
	/// </summary>
	public long totalPlayTime;


	/// <summary>
	/// 클라우드 세이브 설명
	/// </summary>
	public string cloudSaveDescription;

	/// <summary>
	/// 클라우드 세이브 타임스탬프
	/// </summary>
	public long cloudSaveTimestamp;

	/// <summary>
	/// 일일박스 개수
	/// </summary>
	public ObscuredInt dailyBoxCount;

	/// <summary>
	/// 일일박스 총숫자
	/// </summary>
	public ObscuredInt totalDailyBoxCount;

	/// <summary>
	/// 일일박스 charge 끝난시간
	/// </summary>
	public DateTime dailyBoxChargeTime;

	/// <summary>
	/// 일일박스 메뉴 오픈상태 관리
	/// </summary>
	public ObscuredBool isOpenDailyBoxMenu;

	/// <summary>
	/// 샵 스키매틱 시작시점
	/// </summary>
	public DateTime shopSchematicStartTime;

	/// <summary>
	/// 루키 패키지 시작시점
	/// </summary>
	public DateTime rookiePackStartTime;

	/// <summary>
	/// 루키 패키지 시작과 종료를 체크
	/// </summary>
	public ObscuredBool isRookiePackStarted;

	/// <summary>
	/// 얼티메이트 패키지 시작과 종료를 체크
	/// </summary>
	public ObscuredBool isUltimatePackStarted;

	/// <summary>
	/// 코브라 패키지 시작시점
	/// </summary>
	public DateTime cobraPackStartTime;

	/// <summary>
	/// 코브라 패키지 시작과 종료를 체크
	/// </summary>
	public ObscuredBool isCobraPackStarted;

	/// <summary>
	/// 라이센스 상태
	/// </summary>
	public ObscuredInt appLicensingState;

	/// <summary>
	/// 유저 퍼널 스탭
	/// </summary>
	public ObscuredInt funnelStep;

	/// <summary>
	/// 무한체력 사용여부
	/// </summary>
	public ObscuredBool isUnlimitedFuel;

	/// <summary>
	/// 유저 약관 동의 체크
	/// </summary>
	public ObscuredBool userAgreements;

	/// <summary>
	/// 미성년자 체크
	/// </summary>
	public ObscuredBool checkUnderAge;

	/// <summary>
	/// 유저 ID (기기 고유 식별자)
	/// </summary>
	public ObscuredString userId = SystemInfo.deviceUniqueIdentifier;

	/// <summary>
	/// Field initializers still run here, so a fresh record takes userId from the device
	/// identifier.
	/// </summary>
	public ResourceSaveData()
	{

	}

	/// <summary>
	/// Called by the serializer instead of the public constructor; every field is read through
	/// Global helpers by the same name it was written under.
	/// </summary>
	private ResourceSaveData(SerializationInfo info, StreamingContext context)
	{
		// This assignment replaces the device identifier set by the field initializer with the
		// stored value.
		userId = Global.TryGetValue_Class<string>(info, "userId");

		totalGold = Global.TryGetValue_Struct<int>(info, "totalGold");

		platinumCoin = Global.TryGetValue_Struct<int>(info, "platinumCoin");

		cashCoin = Global.TryGetValue_Struct<int>(info, "cashCoin");

		fuel = Global.TryGetValue_Struct<int>(info, "fuel");

		// DateTime values are stored directly and come back as the same struct type.
		fuelChargeTime = Global.TryGetValue_Struct<DateTime>(info, "fuelChargeTime");

		exp = Global.TryGetValue_Struct<int>(info, "exp");

		level = Global.TryGetValue_Struct<int>(info, "level");

		totalPlayTime = Global.TryGetValue_Struct<long>(info, "totalPlayTime");

		cloudSaveDescription = Global.TryGetValue_Class<string>(info, "cloudSaveDescription");

		cloudSaveTimestamp = Global.TryGetValue_Struct<long>(info, "cloudSaveTimestamp");

		dailyBoxCount = Global.TryGetValue_Struct<int>(info, "dailyBoxCount");

		totalDailyBoxCount = Global.TryGetValue_Struct<int>(info, "totalDailyBoxCount");

		dailyBoxChargeTime = Global.TryGetValue_Struct<DateTime>(info, "dailyBoxChargeTime");

		isOpenDailyBoxMenu = Global.TryGetValue_Struct<bool>(info, "isOpenDailyBoxMenu");

		shopSchematicStartTime = Global.TryGetValue_Struct<DateTime>(info, "shopSchematicStartTime");

		rookiePackStartTime = Global.TryGetValue_Struct<DateTime>(info, "rookiePackStartTime");

		isRookiePackStarted = Global.TryGetValue_Struct<bool>(info, "isRookiePackStarted");

		isUltimatePackStarted = Global.TryGetValue_Struct<bool>(info, "isUltimatePackStarted");

		cobraPackStartTime = Global.TryGetValue_Struct<DateTime>(info, "cobraPackStartTime");

		isCobraPackStarted = Global.TryGetValue_Struct<bool>(info, "isCobraPackStarted");

		appLicensingState = Global.TryGetValue_Struct<int>(info, "appLicensingState");

		funnelStep = Global.TryGetValue_Struct<int>(info, "funnelStep");

		isUnlimitedFuel = Global.TryGetValue_Struct<bool>(info, "isUnlimitedFuel");

		userAgreements = Global.TryGetValue_Struct<bool>(info, "userAgreements");

		checkUnderAge = Global.TryGetValue_Struct<bool>(info, "checkUnderAge");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Obscured values are cast or converted to plain types before storing, so the save fields
		// hold plain int, bool and string values.
		info.AddValue("userId", userId.ToString());

		info.AddValue("totalGold", (int)totalGold);

		info.AddValue("platinumCoin", (int)platinumCoin);

		info.AddValue("cashCoin", (int)cashCoin);

		info.AddValue("fuel", (int)fuel);

		info.AddValue("fuelChargeTime", fuelChargeTime);

		info.AddValue("exp", (int)exp);

		info.AddValue("level", (int)level);

		info.AddValue("totalPlayTime", totalPlayTime);

		// Stored as a plain string field, without the ToString conversion used for obscured
		// strings.
		info.AddValue("cloudSaveDescription", cloudSaveDescription);

		info.AddValue("cloudSaveTimestamp", cloudSaveTimestamp);

		info.AddValue("dailyBoxCount", (int)dailyBoxCount);

		info.AddValue("totalDailyBoxCount", (int)totalDailyBoxCount);

		info.AddValue("dailyBoxChargeTime", dailyBoxChargeTime);

		info.AddValue("isOpenDailyBoxMenu", (bool)isOpenDailyBoxMenu);

		info.AddValue("shopSchematicStartTime", shopSchematicStartTime);

		info.AddValue("rookiePackStartTime", rookiePackStartTime);

		info.AddValue("isRookiePackStarted", (bool)isRookiePackStarted);

		info.AddValue("isUltimatePackStarted", (bool)isUltimatePackStarted);

		info.AddValue("cobraPackStartTime", cobraPackStartTime);

		info.AddValue("isCobraPackStarted", (bool)isCobraPackStarted);

		info.AddValue("appLicensingState", (int)appLicensingState);

		info.AddValue("funnelStep", (int)funnelStep);

		info.AddValue("isUnlimitedFuel", (bool)isUnlimitedFuel);


		info.AddValue("userAgreements", (bool)userAgreements);

		info.AddValue("checkUnderAge", (bool)checkUnderAge);
	}
}
