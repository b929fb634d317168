// Platform services — the services the start brings up behind the licence check, sign-in
// (not signed in here) and what waits on it (leaderboards, achievements, cloud save), local
// notifications, analytics events, build version, cheats, and the share picture.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PlatformServicesTests : GameTest
{
    [Fact]
    public void ServicesStartSignInFailsAndNotificationsAndEventsGoOut()
    {
        LoadGameDataAndSave();
        // What the start runs before and after the licence check.
        NativeManager.Instance.Init();
        UnityAnalytics.Instance.Init();
        GlobalUi.Instance.adjustSdk.Init();
        GlobalUi.Instance.spectrum.Init();
        GlobalUi.Instance.fyberSdk.Init();
        Assert.Contains("[Adjust] event YOUR_ANDROID_BRIDGING_EVENT_TOKEN, cyletix_device_id=" + SystemInfo.deviceUniqueIdentifier, StandInEngine.Log);
        Assert.Contains("[Spectrum] Init", StandInEngine.Log);
        UnityAnalytics.Instance.CustomEvent("StaffRoll");
        Assert.Contains("[Analytics] custom event StaffRoll", StandInEngine.Log);

        // Sign-in fails: the player counts as having declined, and nothing that waits on it runs.
        NativeManager.Instance.StartLoginGameService();
        NativeManager.Instance.SaveDataToCloud_Manual();
        NativeManager.Instance.ShowLeaderboardsUI();
        NativeManager.Instance.ShowAchievementsUI();
        RankingInfo ranking = null;
        System.Action<RankingInfo> onRanking = r => ranking = r;
        NativeManager.ActionRankingListLoaded += onRanking;
        NativeManager.Instance.LoadTopScores("WitchIdol");
        StepUntil(() => ranking != null);
        NativeManager.ActionRankingListLoaded -= onRanking;
        Assert.False(ranking.loadResult);
        Assert.False(NativeManager.Instance.IsGameServiceConnected());
        Assert.True(Global.Instance.isDeclinedLogin);
        Assert.DoesNotContain(StandInEngine.Log, l => l.Contains("UI.") || l.Contains(GameData.Instance.text["Popup_Saving"]));

        // Going to the background with little fuel schedules the full-tank reminder; with
        // notifications turned off, none is scheduled.
        Global.Instance.DecreaseFuel(Global.Instance.GetFuel());
        ApplicationManager.Instance.SendMessage("OnApplicationPause", true);
        string reminder = GameData.Instance.text["GameTitle"] + " / " + GameData.Instance.text["LocalNotification_Fuel"];
        Assert.Single(StandInEngine.Log, l => l.StartsWith("Local notification") && l.EndsWith(reminder));
        Global.Instance.isLocalNotification = false;
        ApplicationManager.Instance.SendMessage("OnApplicationPause", true);
        Assert.Single(StandInEngine.Log, l => l.StartsWith("Local notification") && l.EndsWith(reminder));

        // The build version label, and the cheat panel hidden as it loads.
        Text version = StandInEngine.CreateSceneObject("Version", typeof(Text), typeof(BuildVersionViewer)).GetComponent<Text>();
        GameObject cheats = StandInEngine.CreateSceneObject("Cheats", typeof(CheatActiver));
        StepFrames(1);
        Assert.Equal("v1.0.0", version.text);
        Assert.False(cheats.activeSelf);
        Assert.DoesNotContain(StandInEngine.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ACloudSaveLoadsBackAndOneThatCannotBeReadKeepsLocalProgress()
    {
        LoadGameDataAndSave();
        Global g = Global.Instance;
        g.IncreaseTotalGold(100);
        g.SaveResources();
        string blob = g.SaveCloudData(g.userId);
        int gold = g.totalGold;
        g.IncreaseTotalGold(50);
        g.SaveResources();

        g.LoadCloudData(blob, g.userId);
        Assert.Equal(gold, (int)g.totalGold);

        g.IncreaseTotalGold(50);
        g.SaveResources();
        g.LoadCloudData(blob, "another player");
        Assert.Equal(gold + 50, (int)g.totalGold);
    }

    [Fact]
    public void ThePlayAndItsLastEnemyAreSharedAsOnePictureAndRecordingIsUnsupported()
    {
        LoadGameDataAndSave();
        // The stage's manager and camera rig (their prefabs; the poison timer shows only while
        // poisoned), and a player standing in it.
        StageManager stagePrefab = Resources.Load<StageManager>("StageManager");
        stagePrefab.poisonTimerManager.gameObject.SetActive(false);
        Object.Instantiate(stagePrefab).playerObject = new GameObject("Player");
        Object.Instantiate(Resources.Load<GameObject>("CameraManager"), StandInEngine.CreateSceneObject("CameraRig").transform);
        SocialManager social = StandInEngine.CreateSceneObject("SocialManager", typeof(SocialManager)).GetComponent<SocialManager>();
        social.combineCanvas.worldCamera = new GameObject("CombineCamera").AddComponent<Camera>();
        StepFrames(1);
        Assert.False(social.shareButton.activeSelf);

        // Recording is not supported on this device: a stage start records nothing.
        social.StartCoroutine(social.StartRecordingWithDelay());
        StepFrames(1);
        Assert.False(SocialManager.IsSupportRecoding());
        Assert.False(social.hasRecord);

        // The last enemy falls: the pictures are taken and the share button shows.
        GameObject enemy = new GameObject("Enemy");
        enemy.transform.position = new Vector3(3f, 1f, 0f);
        social.SaveScreenShot(enemy.transform);
        StepUntil(() => social.shareButton.activeSelf);

        // Share: both pictures combined under the date, floor and stage title, written as a PNG and
        // handed to the system's share sheet.
        bool combined = false;
        Assert.True(social.SaveCombineScreenShot(() => combined = true));
        StepUntil(() => combined);
        StageInfo stage = GameData.Instance.stages[Global.Instance.stageId];
        string label = string.Format(GameData.Instance.text["SocialShare_PictureLabel"], UnbiasedTime.Instance.Now().ToString("MM/dd/yyyy"),
            Utils.GetFloorString(stage.floorNumber), GameData.Instance.text[stage.titleNameTextId]);
        Assert.Equal(label, social.combineText.text);
        social.ShareScreenShot();
        byte[] png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "ScreenShotCombine.png"));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
        Assert.Contains(StandInEngine.Log, l => l.Contains("startActivity"));
        Assert.DoesNotContain(StandInEngine.Log, l => l.StartsWith("Exception"));
    }
}
