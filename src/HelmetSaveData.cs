/*
 * Stores one DateTime and moves it into and out of a SerializationInfo under the key "dateTime".
 */
using System;
using System.Runtime.Serialization;

public class HelmetSaveData
{
	public DateTime dateTime;

	public HelmetSaveData()
	{
	}

	private HelmetSaveData(SerializationInfo info, StreamingContext context)
	{
		this.dateTime = Global.TryGetValue_Struct<DateTime>(info, "dateTime");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("dateTime", this.dateTime);
	}
}
