// The start: does the engine's part when the game is launched. It loads the first scene (Logo,
// or the scene named on the command line), creates each scene's root components from the table
// below, fires the animation events that the scenes' clips would fire, runs frames until
// Application.Quit or the frame budget, then prints the text of every active UI Text.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const int k_FrameBudget = 1200;

    // Scene name -> the root objects that the game's code finds in that scene, each named by its
    // components ("A+B": one object carrying A and B).
    static readonly Dictionary<string, string[]> s_SceneRoots = new Dictionary<string, string[]>
    {
        { "Logo", new[] { "LogoLoadManager", "LogoManager", "LogoController", "GameDataParser" } },
        { "Title", new[] { "TitleLoadManager", "TitleManager" } },
        { "CutScene", new[] { "CutSceneLoadManager", "CutSceneManager" } },
        { "MainMenu", new[] { "MainMenuLoadManager+AtlasContainer", "MainMenuManager", "MainMenuPopupManager" } },
        { "GamePlay", new[] { "StageLoadManager", "StageManager", "StagePopupManager", "WeaponManager", "ItemManager", "TimeScaleManager", "ExplosionManager", "ComboTextPanel", "CriticalTextPanel", "SocialManager", "TutorialManager" } },
        { "GameResult", new[] { "GameResultLoadManager+AtlasContainer", "GameResultManager", "GameResultPopupManager" } },
        { "BonusStage", new[] { "BonusStageLoadManager+AtlasContainer", "BonusStageManager" } },
        { "StaffRoll", new[] { "StaffRollLoadManager", "StaffRollManager", "StaffRollController" } },
    };

    // Scene name -> animation events its clips fire: (frames after the scene's load, component, method).
    static readonly Dictionary<string, (int frame, string component, string method)[]> s_SceneEvents =
        new Dictionary<string, (int, string, string)[]>
    {
        { "Logo", new[] { (2, "LogoController", "OnStartGame"), (180, "LogoController", "OnFinishLogoAnimation") } },
    };

    static readonly List<(int frame, string component, string method)> s_Pending = new List<(int, string, string)>();

    public static int Main(string[] args)
    {
        string firstScene = args.Length > 0 ? args[0] : "Logo";
        StandInEngine.SceneLoader = CreateScene;
        SceneManager.LoadScene(firstScene);

        int frame = 0;
        while (frame < k_FrameBudget && !StandInEngine.QuitRequested)
        {
            StandInEngine.Step();
            frame++;
            FireDueEvents();
        }

        Console.WriteLine("== Screen (" + frame + " frames" + (StandInEngine.QuitRequested ? ", quit" : "") + ")");
        foreach (var text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
        {
            if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
            {
                Console.WriteLine(text.gameObject.name + ": " + text.text);
            }
        }
        return 0;
    }

    static void CreateScene(string sceneName)
    {
        s_Pending.Clear();
        if (s_SceneRoots.TryGetValue(sceneName, out var roots))
        {
            foreach (string root in roots)
            {
                string[] components = root.Split('+');
                StandInEngine.CreateSceneObject(components[0], components.Select(GameType).ToArray());
            }
        }
        if (s_SceneEvents.TryGetValue(sceneName, out var events))
        {
            int now = Time.frameCount;
            s_Pending.AddRange(events.Select(e => (now + e.frame, e.component, e.method)));
        }
    }

    static void FireDueEvents()
    {
        foreach (var e in s_Pending.Where(e => e.frame <= Time.frameCount).ToList())
        {
            s_Pending.Remove(e);
            var target = UnityEngine.Object.FindObjectOfType(GameType(e.component)) as Component;
            if (target != null)
            {
                target.SendMessage(e.method);
            }
        }
    }

    static Type GameType(string name)
    {
        return typeof(GameDataParser).Assembly.GetType(name, true);
    }
}
