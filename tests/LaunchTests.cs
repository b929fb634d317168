// Launch — game data from the bundle, every bundle the data names, the save made and loaded again, the licence check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    static string SheetPath(string sheet)
    {
        return Path.Combine(Application.streamingAssetsPath, "AssetBundles", "Android", "gamedata.assetbundle", sheet + ".txt");
    }

    [Fact]
    public void GameDataHoldsTheSheetsAndTheSaveSurvivesAReload()
    {
        LoadGameDataAndSave();

        string[] weaponRows = File.ReadAllLines(SheetPath("Weapons")).Where(l => l.Trim().Length > 0).ToArray();
        Assert.True(GameData.Instance.weapons.Count > 1);
        foreach (string weaponId in GameData.Instance.weapons.Keys)
        {
            Assert.Contains(weaponRows, row => row.Split('\t').Contains(weaponId));
        }
        string licenceRow = File.ReadAllLines(SheetPath("Text")).First(l => l.StartsWith("Popup_AppLicensingError\t"));
        Assert.Contains(GameData.Instance.text["Popup_AppLicensingError"], licenceRow);

        // The files FileIO keeps (the bundle hash list for offline starts, the local cloud save's
        // text) load back; one that names any other type loads as nothing.
        FileIO.Save(new AssetBundleManifestHashInfo { nameArray = new[] { "gamedata.assetbundle" }, hashArray = new[] { "0" } }, "Manifest");
        Assert.Equal(new[] { "gamedata.assetbundle" }, ((AssetBundleManifestHashInfo)FileIO.Load("Manifest")).nameArray);
        FileIO.Save("saved text", "CloudSave");
        Assert.Equal("saved text", FileIO.Load("CloudSave"));
        FileIO.Save(new List<string> { "saved text" }, "CloudSave");
        Assert.Null(FileIO.Load("CloudSave"));

        int gold = Global.Instance.totalGold;
        Global.Instance.IncreaseTotalGold(250);
        Global.Instance.SaveResources();

        StandInEngine.Reset();
        ResetStatic(typeof(Global), "m_Instance");
        Global.Instance.Init();
        Global.Instance.LoadOrSaveFirst();

        Assert.Equal(gold + 250, (int)Global.Instance.totalGold);
    }

    [Fact]
    public void EveryBundleTheSheetsNameLoads()
    {
        // Run in the editor, the loader reads the same platform folder as on the device.
        Assert.Equal(AssetBundleLoader.GetPlatformFolderForAssetBundles(RuntimePlatform.Android), AssetBundleLoader.GetPlatformFolderForAssetBundles(RuntimePlatform.WindowsEditor));
        LoadGameDataAndSave();
        // The names as the loaders build them: stages and game modes with their maps
        // (StageLoadManager), the prologue and each chapter's cutscene (CutSceneLoadManager), the
        // bonus stages, WitchIdolInfinity in WitchIdol's (BonusStageLoadManager).
        var names = new HashSet<string> { "cutscene0" };
        foreach (KeyValuePair<string, StageInfo> stage in GameData.Instance.stages)
        {
            names.Add(Utils.RemoveStageVersionString(stage.Key).ToLower());
            names.Add(stage.Value.mapName.ToLower());
        }
        foreach (ChapterInfo chapter in GameData.Instance.chapters.Values)
        {
            if (!string.IsNullOrEmpty(chapter.cutSceneId))
            {
                names.Add(chapter.cutSceneId.ToLower());
            }
        }
        foreach (string bonusStageId in GameData.Instance.bonusStages.Keys)
        {
            names.Add(bonusStageId == "WitchIdolInfinity" ? "witchidol" : bonusStageId.ToLower());
        }

        GameDataParser parser = SceneSingleton<GameDataParser>.Instance;
        foreach (string name in names)
        {
            bool loaded = false;
            parser.StartCoroutine(AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle(name + ".assetbundle", () => loaded = true));
            StepUntil(() => loaded, 20);
            AssetBundleLoader.UnloadLoadedAssetbundle();
        }
    }

    [Fact]
    public void LicenceCheckIsRefusedAndShowsTheErrorPopup()
    {
        LoadGameDataAndSave();
        bool passed = false;

        NativeManager.Instance.CheckAppLicense(() => passed = true);
        StepFrames(30);

        Assert.False(passed);
        Assert.True(Global.Instance.appLicensingState < 0);
        string message = GameData.Instance.text["Popup_AppLicensingError"];
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == message && t.gameObject.activeInHierarchy);
    }
}
