/*
 * Keeps per-stage statistics: clear time, deaths, distance run, bombs and clears, plus the IDs of
 * cleared missions. The numbers are held obscured in memory and written as plain int or float. The
 * mission list is flattened to a string array on save and rebuilt as ObscuredString entries on
 * load.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageSaveData : ISerializable
{
	/// <summary>
	/// 기록
	/// </summary>
	public ObscuredInt clearTime = int.MaxValue;

	/// <summary>
	/// 총 사망 횟수
	/// </summary>
	public ObscuredInt totalDeath = 0;

	/// <summary>
	/// 총 이동거리
	/// </summary>
	public ObscuredFloat totalRun = 0f;

	/// <summary>
	/// 총 폭발 횟수
	/// </summary>
	public ObscuredInt totalBombs = 0;

	/// <summary>
	/// 총 클리어 횟수
	/// </summary>
	public ObscuredInt totalClear = 0;


	/// <summary>
	/// 클리어한 미션 id 리스트
	/// </summary>
	public List<ObscuredString> clearMissionIdList = new List<ObscuredString>();


	public StageSaveData()
	{

	}

	private StageSaveData(SerializationInfo info, StreamingContext context)
	{
		clearTime = Global.TryGetValue_Struct<int>(info, "clearTime");

		totalDeath = Global.TryGetValue_Struct<int>(info, "totalDeath");

		totalRun = Global.TryGetValue_Struct<float>(info, "totalRun");

		totalBombs = Global.TryGetValue_Struct<int>(info, "totalBombs");

		totalClear = Global.TryGetValue_Struct<int>(info, "totalClear");

		// This key is read directly with SerializationInfo.GetValue, which throws
		// SerializationException when the key is missing, instead of going through the Global
		// helper that the other fields use.
		string[] array = (string[])info.GetValue("clearMissionIdList", typeof(string[]));
		// The field initializer has already created an empty list before this body runs. Each
		// string added afterward converts implicitly to ObscuredString.
		clearMissionIdList.Clear();
		for (int i = 0; i < array.Length; i++)
		{
			clearMissionIdList.Add(array[i]);
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("clearTime", (int)clearTime);

		info.AddValue("totalDeath", (int)totalDeath);

		info.AddValue("totalRun", (float)totalRun);

		info.AddValue("totalBombs", (int)totalBombs);

		info.AddValue("totalClear", (int)totalClear);

		string[] array = new string[clearMissionIdList.Count];
		int j = 0;
		using (List<ObscuredString>.Enumerator enumerator = clearMissionIdList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current != null)
				{
					array[j++] = enumerator.Current.ToString();
				}
			}
		}
		info.AddValue("clearMissionIdList", array);
	}
}
