/*
 * Sends a one-row statistics record to a web service that writes into a spreadsheet. Log checks
 * the enable flag, the configured URL and sheet id, that the device is handheld and that the
 * object is active. It then gathers device id, model and version, plus, for StageFirstClear, the
 * stage name, play time and eleven log counts from Global.Instance, into sixteen values. SendData
 * runs as a coroutine, builds a GET query from them, waits for the response for up to maxWaitTime
 * seconds and then stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoogleSheetConnector : MonoBehaviour
{
    public enum LogType
    {
        StageFirstClear,
    }

    private LogType m_LogType;

    public string webServiceUrl = string.Empty;
    public string spreadsheetId = string.Empty;
    public string password = string.Empty;
    public float maxWaitTime = 10f;
    public string statisticsWorksheetName = "Statistics";
    public bool saveToGS = true;

    public void Log(LogType logType, string param1 = "")
    {
        if (!saveToGS)
            return;

        if (webServiceUrl == string.Empty || spreadsheetId == string.Empty)
            return;

        // Only handheld devices report, so editor and desktop runs send nothing.
        if (SystemInfo.deviceType != DeviceType.Handheld)
            return;

        // StartCoroutine cannot run on an inactive GameObject, so the call stops here instead.
        if (!gameObject.activeSelf)
            return;

        var val1 = SystemInfo.deviceUniqueIdentifier;
        var val2 = SystemInfo.deviceModel;
        var val3 = Utils.GetVersionInfoString(false);
        var val4 = string.Empty;
        var val5 = string.Empty;
        var val6 = string.Empty;
        var val7 = string.Empty;
        var val8 = string.Empty;
        var val9 = string.Empty;
        var val10 = string.Empty;
        var val11 = string.Empty;
        var val12 = string.Empty;
        var val13 = string.Empty;
        var val14 = string.Empty;
        var val15 = string.Empty;
        var val16 = string.Empty;

        // Only StageFirstClear fills val4 to val16; a log type without a case would send them as
        // empty strings.
        switch (logType)
        {
            case LogType.StageFirstClear:
            {
                var stageName = Utils.GetChapterAndFloorName(Global.Instance.stageId);
                // Divided by 1000 before sending, e.g. a total of 125000 is sent as 125.
                var playTime = Global.Instance.totalPlayTime / 1000;
                var rebornLogCount = Global.Instance.GetLogCount("Revive");
                var restartLogCount = Global.Instance.GetLogCount("Retry");
                var fuelUseLogCount = Global.Instance.GetLogCount("UseFuel");
                var goldUseLogCount = Global.Instance.GetLogCount("UseGold");
                var buytSchematicLogCount = Global.Instance.GetLogCount("BuytSchematic");
                var buyWeaponLogCount = Global.Instance.GetLogCount("BuyWeapon");
                var upgradeWeaponLogCount = Global.Instance.GetLogCount("UpgradeWeapon");
                var haveWeaponLogCount = Global.Instance.GetLogCount("HaveWeapon");
                var haveHelmetLogCount = Global.Instance.GetLogCount("HaveHelmet");
                var acadeGameLogCount = Global.Instance.GetLogCount("AcadeGame");
                var achievementLogCount = Global.Instance.GetLogCount("Achievement");

                val4 = stageName;
                val5 = playTime.ToString();
                val6 = rebornLogCount.ToString();
                val7 = restartLogCount.ToString();
                val8 = fuelUseLogCount.ToString();
                val9 = goldUseLogCount.ToString();
                val10 = buytSchematicLogCount.ToString();
                val11 = buyWeaponLogCount.ToString();
                val12 = upgradeWeaponLogCount.ToString();
                val13 = haveWeaponLogCount.ToString();
                val14 = haveHelmetLogCount.ToString();
                val15 = acadeGameLogCount.ToString();
                val16 = achievementLogCount.ToString();
            }
                break;
        }

        // Values are passed by position, so val1 to val16 must keep this order to land in the
        // matching query parameters.
        StartCoroutine(SendData(val1, val2, val3,
            val4, val5, val6, val7,
            val8, val9, val10, val11, val12,
            val13, val14, val15, val16));
    }

    private IEnumerator SendData(string val1, string val2, string val3,
        string val4 = "", string val5 = "", string val6 = "", string val7 = "",
        string val8 = "", string val9 = "", string val10 = "", string val11 = "", string val12 = "",
        string val13 = "", string val14 = "", string val15 = "", string val16 = "")
    {
        if (!saveToGS)
            yield break;

        var connectionString = webServiceUrl + "?ssid=" + spreadsheetId +
                               "&sheet=" + statisticsWorksheetName + "&pass=" + password +
                               "&val1=" + WWW.EscapeURL(val1) + "&val2=" + WWW.EscapeURL(val2) +
                               "&val3=" + WWW.EscapeURL(val3) + "&val4=" + val4 + "&val5=" + val5 + "&val6=" + val6 +
                               "&val7=" + val7 + "&val8=" + val8 + "&val9=" + val9 + "&val10=" +
                               val10 + "&val11=" + val11 + "&val12=" + val12 + "&val13=" + val13 +
                               "&val14=" + val14 + "&val15=" + val15 + "&val16=" + val16 + "&action=SetData";
        // The password is masked only in the printed copy of the URL; the request itself still
        // carries it.
        print("connection URL: " + connectionString.Replace("&pass=" + password, "&pass=***"));
        var webRequest = new WWW(connectionString);

        var elapsedTime = 0f;
        while (!webRequest.isDone)
        {
            // Unscaled time keeps the timeout running even when Time.timeScale is 0, e.g. with
            // maxWaitTime 10 at about 60 frames per second the loop gives up after roughly 600
            // frames.
            elapsedTime += Time.unscaledDeltaTime;
            if (elapsedTime >= maxWaitTime)
                break;

            yield return null;
        }

        // A timed-out request is still not done here, so it ends the coroutine the same way as a
        // request that returned an error.
        if (!webRequest.isDone || !string.IsNullOrEmpty(webRequest.error))
            yield break;

        var resultString = webRequest.text;
        if (resultString.Contains("Incorrect Password"))
            yield break;

        if (resultString.Contains("RCVD OK"))
            yield break;
    }
}
