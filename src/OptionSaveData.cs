using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Mostly plain bools, enums and a language value; only difficultyId is an obscured type.
/// </summary>
public class OptionSaveData : ISerializable
{
	/// <summary>
	/// 조작방식 왼쪽 설정
	/// </summary>
	public bool isLeftControl;

	/// <summary>
	/// 한손 조작방식 하기
	/// </summary>
	public bool isOneHand;

	/// <summary>
	/// 녹화 하기 
	/// </summary>
	public bool useRecording;

	/// <summary>
	/// 페이스캠 녹화 사용
	/// </summary>
	public bool useRecordingFaceCam;

	/// <summary>
	/// 사운드
	/// </summary>
	public bool soundOn;

	/// <summary>
	/// 음악
	/// </summary>
	public bool musicOn;

	/// <summary>
	/// Rate Us 
	/// </summary>
	public Global.RateUs rateUs;

	/// <summary>
	/// 게임센터 로긴 Decline 
	/// </summary>
	public bool isDeclinedLogin;

	/// <summary>
	/// 자동 클라우드 세이브 
	/// </summary>
	public bool isAutoCloudSave;

	/// <summary>
	/// 로컬 노티피케이션
	/// </summary>
	public bool isLocalNotification;


	/// <summary>
	/// 언어
	/// </summary>
	public SystemLanguage language;


	/// <summary>
	/// 3D 터치 사용 
	/// </summary>
	public bool forceTouchOn;


	/// <summary>
	/// 조이스틱 위치 고정
	/// </summary>
	public bool joystickFixedPosition = false;

	/// <summary>
	/// 조이패드 숨기기
	/// </summary>
	public bool joystickHideDPad = false;

	/// <summary>
	/// 난이도 ID
	/// </summary>
	public ObscuredString difficultyId = string.Empty;


	public OptionSaveData()
	{

	}

	/// <summary>
	/// The field names read here must match the names written in GetObjectData exactly, including
	/// spelling and spacing.
	/// </summary>
	private OptionSaveData(SerializationInfo info, StreamingContext context)
	{
		difficultyId = Global.TryGetValue_Class<string>(info, "difficultyId");

		isLeftControl = Global.TryGetValue_Struct<bool>(info, "isLeftControl");

		isOneHand = Global.TryGetValue_Struct<bool>(info, "isOneHand");

		useRecording = Global.TryGetValue_Struct<bool>(info, "useRecording");

		useRecordingFaceCam = Global.TryGetValue_Struct<bool>(info, "useRecordingFaceCam");

		soundOn = Global.TryGetValue_Struct<bool>(info, "soundOn");

		musicOn = Global.TryGetValue_Struct<bool>(info, "musicOn");

		rateUs = Global.TryGetValue_Struct<Global.RateUs>(info, "rateUs");

		isDeclinedLogin = Global.TryGetValue_Struct<bool>(info, "isDeclinedLogin");

		isAutoCloudSave = Global.TryGetValue_Struct<bool>(info, "isAutoCloudSave");

		isLocalNotification = Global.TryGetValue_Struct<bool>(info, "isLocalNotification");

		language = Global.TryGetValue_Struct<SystemLanguage>(info, "language");

		// The stored name "foreceTouchOn" differs from the field name; the same spelling is used
		// when writing, so both sides must change together.
		forceTouchOn = Global.TryGetValue_Struct<bool>(info, "foreceTouchOn");

		joystickFixedPosition = Global.TryGetValue_Struct<bool>(info, "joystickFixedPosition");

		// The stored name ends with a space, and GetObjectData writes the same name, so removing
		// the space on one side only would lose this value for existing saves.
		joystickHideDPad = Global.TryGetValue_Struct<bool>(info, "joystickHideDPad ");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("difficultyId", difficultyId.ToString());

		info.AddValue("isLeftControl", isLeftControl);

		info.AddValue("isOneHand", isOneHand);

		info.AddValue("useRecording", useRecording);

		info.AddValue("useRecordingFaceCam", useRecordingFaceCam);

		info.AddValue("soundOn", soundOn);

		info.AddValue("musicOn", musicOn);

		info.AddValue("rateUs", rateUs);

		info.AddValue("isDeclinedLogin", isDeclinedLogin);

		info.AddValue("isAutoCloudSave", isAutoCloudSave);

		info.AddValue("isLocalNotification", isLocalNotification);

		info.AddValue("language", language);

		info.AddValue("foreceTouchOn", forceTouchOn);

		info.AddValue("joystickFixedPosition", joystickFixedPosition);

		info.AddValue("joystickHideDPad ", joystickHideDPad);
	}
}
