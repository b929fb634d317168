// The staff roll — the elevator comes down, the credit pages show one after another with the
// staff-roll music, then the title; skip goes to the title at once.
using System.Linq;
using UnityEngine;
using Xunit;

public class StaffRollTests : GameTest
{
    const int k_Pages = 3;

    /// <summary>
    /// The StaffRoll scene, reached from the tutorial's end, and its roots as the scene holds them.
    /// Scene content that isn't written is wired on the roots' prefabs: the player object is the
    /// Player (with its UserController, a body sprite and a knock-back curve) standing at its spot,
    /// the credit pages are the controller's children, sprite renderers show a sprite and the
    /// atlases (art; Resources.LoadAll finds none) hold it. The load manager is left disabled: its
    /// Start runs the launch's loading sequence, which ends at the licence check; the test calls
    /// its post-loading step (OnLoadAll) itself.
    /// </summary>
    static StaffRollManager OpenStaffRoll()
    {
        GlobalUi.Instance.sceneLoader.GotoStaffRoll();
        StepUntil(() => StandInEngine.ActiveSceneName == "StaffRoll");

        GameObject loadPrefab = Resources.Load<GameObject>("Scenes/StaffRollLoadManager");
        StaffRollLoadManager loadContent = loadPrefab.GetComponent<StaffRollLoadManager>();
        loadContent.enabled = false;
        foreach (SpriteLateUpdater updater in new[] { loadContent.playerHelmetLateUpdater, loadContent.playerBodyLateUpdater })
        {
            updater.GetComponent<SpriteRenderer>().sprite = new Sprite { name = MetaData.k_CommunicationHelmetDirection };
            updater.targetSpriteRenderer.sprite = new Sprite { name = MetaData.k_CommunicationHelmetDirection };
        }
        GameObject managerPrefab = Resources.Load<GameObject>("Scenes/StaffRollManager");
        StaffRollManager content = managerPrefab.GetComponent<StaffRollManager>();
        GameObject spot = new GameObject("PlayerSpot");
        spot.transform.SetParent(managerPrefab.transform, false);
        spot.transform.localPosition = new Vector3(0f, -2f, 0f);
        Player player = Resources.Load<GameObject>("Player/UserController").GetComponent<Player>();
        player.GetComponent<UserController>().pullBackSpeedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.2f, 0f));
        new GameObject("Body", typeof(SpriteRenderer)).transform.SetParent(player.bodyTransform, false);
        player.transform.SetParent(spot.transform, false);
        content.playerObject = player.gameObject;
        for (int i = 0; i < k_Pages; i++)
        {
            new GameObject("Page" + i).transform.SetParent(content.staffRollController.transform, false);
        }
        content.staffRollStartFadeIn.SetActive(false);
        content.staffRollFinishFadeOut.SetActive(false);

        StaffRollManager manager = Object.Instantiate(managerPrefab).GetComponent<StaffRollManager>();
        StaffRollLoadManager load = Object.Instantiate(loadPrefab).GetComponent<StaffRollLoadManager>();
        load.SendMessage("OnLoadAll");
        return manager;
    }

    static bool[] PagesShown(StaffRollManager manager)
    {
        Transform pages = manager.staffRollController.transform;
        return Enumerable.Range(0, k_Pages).Select(i => pages.GetChild(i).gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void PagesShowOneAfterAnotherWithTheMusicThenTheTitle()
    {
        LoadGameDataAndSave();
        StaffRollManager manager = OpenStaffRoll();
        AudioSource music = SoundManager.Instance.musicObject.GetComponent<AudioSource>();

        Assert.True(manager.staffRollStartFadeIn.activeSelf);
        Assert.Equal(manager.playerObject.transform.parent.position, manager.playerObject.transform.position);
        Assert.Equal(new[] { false, false, false }, PagesShown(manager));
        StepUntil(() => music.isPlaying);
        Assert.Equal("bgm_staffroll", music.clip.name);

        // The elevator comes down for four seconds, then the first page.
        StepUntil(() => PagesShown(manager)[0], 300);
        Assert.True(Time.timeSinceLevelLoad >= 4f);
        for (int i = 1; i < k_Pages; i++)
        {
            // Each page's clip ends with the event FinishPageAnimation (clips are not written).
            manager.staffRollController.FinishPageAnimation();
            Assert.Equal(Enumerable.Range(0, k_Pages).Select(p => p == i).ToArray(), PagesShown(manager));
        }
        manager.staffRollController.FinishPageAnimation();
        Assert.Equal(new[] { false, false, false }, PagesShown(manager));
        StepFrames(60);
        Assert.False(manager.skipButton.activeSelf);
        StepUntil(() => StandInEngine.ActiveSceneName == "Title");
        Assert.Equal("StaffRoll", GlobalUi.Instance.sceneLoader.prevSceneName);
    }

    [Fact]
    public void SkipFadesOutAndGoesToTheTitle()
    {
        LoadGameDataAndSave();
        StaffRollManager manager = OpenStaffRoll();
        StepFrames(10);

        manager.OnFinish();
        Assert.True(manager.staffRollFinishFadeOut.activeSelf);
        StepUntil(() => StandInEngine.ActiveSceneName == "Title", 120);
    }
}
