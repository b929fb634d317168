/*
 * Holds a chapter's open state plus two flags: whether the cut-scene has played and whether the
 * block popup has been shown. All three are saved under string keys, which GetObjectData and the
 * private serialization constructor must spell identically for the values to round-trip.
 */
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChapterSaveData : ISerializable
{
	/// <summary>
	/// 챕터 오픈 상태
	/// </summary>
	public Global.OpenState state;

	/// <summary>
	/// 컷신이 플레이 됐는지
	/// </summary>
	public bool isCutScenePlayed;

	/// <summary>
	/// 챕터 블록 팝업 표시 유무
	/// </summary>
	public bool isDisplayedChapterBlockPopup;

	public ChapterSaveData()
	{
	}

	/// <summary>
	/// The formatter calls this constructor through reflection, so it can stay private.
	/// </summary>
	private ChapterSaveData(SerializationInfo info, StreamingContext context)
	{
		state = Global.TryGetValue_Struct<Global.OpenState>(info, "state");

		isCutScenePlayed = Global.TryGetValue_Struct<bool>(info, "isCutScenePlayed");

		isDisplayedChapterBlockPopup = Global.TryGetValue_Struct<bool>(info, "isDisplayedChapterBlockPopup");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("state", state);

		info.AddValue("isCutScenePlayed", isCutScenePlayed);

		info.AddValue("isDisplayedChapterBlockPopup", isDisplayedChapterBlockPopup);
	}
}
