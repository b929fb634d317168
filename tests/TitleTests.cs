// The title screen — start button after loading, the episode title, the door to the main menu;
// a language change refreshes GlobalUi's texts and fonts at the next title load.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// The title scene's root TitleManager, then what TitleLoadManager does (its loading sequence
    /// ends at the licence check, so its steps are called here): cover, then its callback's calls.
    /// </summary>
    static TitleManager CreateTitleScene()
    {
        StandInEngine.CreateSceneObject("TitleManager", typeof(TitleManager));
        TitleManager title = SceneSingleton<TitleManager>.Instance;
        Assert.False(title.startButtonObject.activeSelf);
        GlobalUi.Instance.sceneLoader.PrepareFadeIn();
        title.Init();
        GlobalUi.Instance.TitleSceneLoaded();
        return title;
    }

    /// <summary>The game's language reload of the Text sheet (GameDataParser, run by the loading sequence).</summary>
    static void ReloadTexts(SystemLanguage language)
    {
        Utils.SetLanguage(language);
        bool done = false;
        AssetBundleLoader.OnDownloadCompleteEvent callback = () => done = true;
        typeof(GameDataParser).GetMethod("ReloadTextLanguage", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(SceneSingleton<GameDataParser>.Instance, new object[] { callback });
        StepUntil(() => done);
    }

    [Fact]
    public void StartButtonShowsTheEpisodeTitleThenTheDoorLeadsToTheMainMenu()
    {
        try
        {
            LoadGameDataAndSave();
            SceneManager.LoadScene("Title");
            StepFrames(1);
            TitleManager title = CreateTitleScene();
            SceneLoader loader = GlobalUi.Instance.sceneLoader;
            Assert.True(title.startButtonObject.activeSelf);
            StepUntil(() => !loader.fadeImage.gameObject.activeSelf);

            // Set by the tutorial's end: the first start shows chapter 1's episode title.
            TitleManager.showEpisodeTitle = true;
            title.OnStartButton();
            Assert.False(TitleManager.showEpisodeTitle);
            Assert.True(title.chapterTitle.gameObject.activeSelf);
            ChapterInfo chapter = GameData.Instance.chapters["1"];
            Assert.Equal(GameData.Instance.text[chapter.chapterNumLongTextId], title.chapterTitle.chapterNoText.text);
            Assert.Equal(GameData.Instance.text[chapter.chapterNameTextId], title.chapterTitle.chapterNameText.text);
            StepFrames(60);
            Assert.Equal("Title", StandInEngine.ActiveSceneName);

            // The episode title's clip ends with the event OnFinishChapterTitle (clips are not written).
            title.chapterTitle.SendMessage("OnFinishChapterTitle");
            StepFrames(2);
            Assert.True(loader.doorAnimator.gameObject.activeSelf);
            StepUntil(() => StandInEngine.ActiveSceneName == "MainMenu");
            Assert.Equal("Title", loader.prevSceneName);
        }
        finally
        {
            TitleManager.showEpisodeTitle = false;
        }
    }

    [Fact]
    public void LanguageChangeRefreshesGlobalUiTextsAndFontsOnceAtTheNextTitleLoad()
    {
        SystemLanguage deviceLanguage = Utils.GetLanguage();
        try
        {
            LoadGameDataAndSave();

            // A label of the GlobalUi prefab (prefab content is not written): text by id, font by language.
            GameObject go = new GameObject("Label");
            go.SetActive(false);
            Text label = go.AddComponent<Text>();
            label.font = Resources.Load<Font>("Fonts/" + TextFontChanger.k_FontName_Bombardier);
            label.fontSize = 40;
            go.AddComponent<UiTextConverter>().stringId = "Popup_Ok";
            go.AddComponent<TextFontChanger>().text = label;
            go.transform.SetParent(GlobalUi.Instance.transform);
            go.SetActive(true);
            string english = GameData.Instance.text["Popup_Ok"];
            Assert.Equal(english, label.text);
            Assert.Equal(40, label.fontSize);

            // The settings' language dropdown (SettingPopupPanel.OnLanguageDropdownValueChange).
            Global.Instance.language = SystemLanguage.Japanese;
            Global.Instance.SaveOptions();
            GlobalUi.Instance.LanguageChanged();
            GlobalUi.Instance.sceneLoader.GotoTitle();
            StepUntil(() => StandInEngine.ActiveSceneName == "Title");
            ReloadTexts(Global.Instance.language);
            Assert.Equal(english, label.text);

            CreateTitleScene();
            string japanese = GameData.Instance.text["Popup_Ok"];
            Assert.NotEqual(english, japanese);
            Assert.Equal(japanese, label.text);
            Assert.Equal(TextFontChanger.k_FontName_GenEi_Gothic_N, label.font.name);
            Assert.Equal(30, label.fontSize);

            // Refreshed once per change: the next title load leaves the label alone.
            label.text = string.Empty;
            GlobalUi.Instance.TitleSceneLoaded();
            Assert.Equal(string.Empty, label.text);
        }
        finally
        {
            ReloadTexts(deviceLanguage);
        }
    }
}
