// The tests' common start: a fresh engine and save folder for each test, and the launch steps that
// every job begins behind (game data, then the save).
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection
{
}

[Collection("Game")]
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        StandInEngine.Reset();
        StandInEngine.SceneLoader = null;
        StandInEngine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        ResetStatic(typeof(Global), "m_Instance");
    }

    public void Dispose()
    {
        StandInEngine.Reset();
    }

    /// <summary>Sets a static field of the game back to its default (static singletons live across tests).</summary>
    protected static void ResetStatic(Type type, string field)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
    }

    /// <summary>A line of the Text sheet in the current language.</summary>
    protected static string Text(string id)
    {
        return GameData.Instance.text[id];
    }

    /// <summary>Reads a private field of the game's object (what its scene or its own flow would have set).</summary>
    protected static T GetPrivate<T>(object owner, string field)
    {
        return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>Sets a private field of the game's object (what its scene or its own flow would have set).</summary>
    protected static void SetPrivate(object owner, string field, object value)
    {
        owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
    }

    /// <summary>Steps frames until the condition holds; fails after the budget.</summary>
    protected static void StepUntil(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            StandInEngine.Step();
        }
        Assert.True(condition(), "condition not met within " + maxFrames + " frames");
    }

    protected static void StepFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            StandInEngine.Step();
        }
    }

    /// <summary>
    /// What the launch does before the licence check: game data from the bundle, then the save
    /// (first save made, or the existing one loaded).
    /// </summary>
    protected static void LoadGameDataAndSave()
    {
        GameDataParser parser = SceneSingleton<GameDataParser>.Instance;
        GameData.Instance.Init();
        NewMarkManager.Instance.Init();
        bool loaded = false;
        parser.StartCoroutine(AssetBundleLoader.DownloadManifest(() => parser.DownloadGameData(() => loaded = true)));
        StepUntil(() => loaded);
        Global.Instance.Init();
        Global.Instance.LoadOrSaveFirst();
    }
}
