// The tutorial stage — TutorialManager leads the player through its steps.
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TutorialTests : StageSceneTest
{
    [Fact]
    public void TutorialLeadsFromHandSelectToTheFirstBombAndRetriesAtItsCheckpoint()
    {
        LoadGameDataAndSave();
        // The popup panels' prefabs, the map's bomb marker and the movie's bomb are saved hidden;
        // the movie's small player measures its speed from a marker set beside it.
        foreach (string panel in new[] { "TutorialHandSelectPopup", "TutorialMoviePanel" })
        {
            Resources.Load<GameObject>("Tutorials/" + panel).SetActive(false);
        }
        Resources.Load<GameObject>("Waltz").GetComponent<Waltz>().plantBombIndicator.SetActive(false);
        TutorialPlayer moviePlayerPrefab = Resources.Load<GameObject>("Tutorials/TutorialMoviePanel").GetComponent<TutorialMoviePanel>().tutorialMovie.tutorialPlayer;
        moviePlayerPrefab.speedDistanceTransform.localPosition = new Vector3(50f, 0f, 0f);
        moviePlayerPrefab.dynamiteObject.SetActive(false);
        StageManager stage = LoadStage<Waltz>("Waltz");
        Assert.True(Global.Instance.isTutorial);
        TutorialHandSelectPopup handSelect = StagePopupManager.Instance.tutorialHansSelectPanel;
        PlayUntil(stage, () => handSelect.gameObject.activeInHierarchy);
        string[] startLines = GameData.Instance.tutorialInfo.startDialogueIdArray;
        Assert.Equal(GameData.Instance.text[GameData.Instance.dialogues[startLines.Last()].messageTextId],
            stage.dialogueController.communicationPanel.communicationController.lowerTextBAlloon.messageText.text);

        handSelect.OnHandSelected(1);
        Assert.False(Global.Instance.isLeftControl);
        Assert.True(stage.floatingJoystick.interactable);
        // The popup's close clip ends with this event.
        handSelect.OnDeactive();

        // The trigger zones of the tutorial map call the manager when the player walks in.
        Waltz waltz = (Waltz)stage.enemy;
        TutorialManager.Instance.OnTutoralTriggerEnterEvent("OnGivePrimaryWeaponDialogue");
        PlayUntil(stage, () => waltz.plantBombIndicator.activeSelf);
        TutorialManager.Instance.OnTutoralTriggerEnterEvent("OnEnterBombZone");
        TutorialMoviePanel movie = StagePopupManager.Instance.tutorialMoviePanel;
        PlayUntil(stage, () => movie.gameObject.activeInHierarchy);
        Assert.Equal(GameData.Instance.text["Popup_Tutorial_AttackTitle"], movie.titleText.text);

        // The attack clip's events drive the movie's small player.
        TutorialPlayer moviePlayer = movie.tutorialMovie.tutorialPlayer;
        float x = moviePlayer.transform.position.x;
        movie.tutorialMovie.OnPlayerMove(TutorialPlayer.Direction.Right);
        StepFrames(10);
        Assert.True(moviePlayer.transform.position.x > x);
        movie.tutorialMovie.OnPlayerAttack(TutorialPlayer.Direction.Right);
        Assert.True(moviePlayer.dynamiteObject.activeSelf);
        movie.OnConfirmEvent();
        movie.OnDeactive();

        // The attack button plants the bomb; the tree's destroy clip ends with OnFinishDie.
        Player player = stage.playerObject.GetComponent<Player>();
        player.StartPrimaryWeapon();
        Assert.Contains(Object.FindObjectsOfType<Dynamite>(), d => d.gameObject.activeInHierarchy);
        // The dodge lesson stops time while Yui talks, and gives it back after her line.
        PlayUntil(stage, () => Time.timeScale == 0f);
        PlayUntil(stage, () => Time.timeScale > 0f && stage.floatingJoystick.interactable);
        waltz.treeObstacle.OnFinishDie();
        Assert.False(stage.floatingJoystick.interactable);
        PlayUntil(stage, () => stage.floatingJoystick.interactable);

        // Dying ends the tutorial try with its own fail popup; the retry resumes at the checkpoint.
        // The player walks up into the camera's view before an enemy shot hits.
        PushStickUp(stage, 150);
        Assert.True(player.OnHit(new HitInfo(player.hp + 1)));
        PlayUntil(stage, () => stage.tutorialFailPopup.gameObject.activeInHierarchy);
        stage.OnRetryTutorial();
        Assert.Equal(waltz.checkPointBeforeEnemyTransform.position, player.transform.position);
    }
}
