/*
 * Plays a cut scene as a sequence of panels, where each direct child of the group is one cut shown
 * alone. GoNextCutScene advances to the next child. After the last one it either goes straight to
 * the main menu or shows the chapter title, whose completion calls GotoMainMenu. GotoMainMenu
 * records the chapter's cut scene as played and leaves the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutSceneManager : SceneSingleton<CutSceneManager> {

	public ChapterTitle chapterTitle;
	public CutSceneNarration cutSceneNarration;
	public Text narrationText;
	
	public Transform cutSceneGroupTransform { get; set; }
	
	private int m_CutIndex;
	private bool m_FinishedCutscene;

	public void Init () {
		GlobalUi.Instance.sceneLoader.FadeIn (null, 1f);
		
		// Hides every cut so that only the one at m_CutIndex becomes visible.
		for (int i=0; i<cutSceneGroupTransform.childCount; i++) {
			cutSceneGroupTransform.GetChild (i).gameObject.SetActive (false);
		}

		m_CutIndex = 0;
		m_FinishedCutscene = false;
		chapterTitle.gameObject.SetActive (false);
		StartCutScene ();

		if (SceneSingleton<CutSceneLoadManager>.Instance.cutSceneId == "CutScene0") {
			UnityAnalytics.Instance.CustomEvent ("CutScene");
			Global.Instance.SetFunnelStep (Global.FunnelStep.CutScene);
		}
	}

	// 컷 씬 오브젝트 시작
	public void StartCutScene () {
		DeactivePrevCutScene ();
		cutSceneGroupTransform.GetChild (m_CutIndex).gameObject.SetActive (true);
	}

	// 컷 씬 오브젝트 끄기
	private void DeactivePrevCutScene () {
		cutSceneNarration.gameObject.SetActive (false);
		if (m_CutIndex > 0)
			cutSceneGroupTransform.GetChild (m_CutIndex - 1).gameObject.SetActive (false);
	}

	public void StartNarration (string[] narrationArray) {
		cutSceneNarration.gameObject.SetActive (true);
		cutSceneNarration.Init (narrationArray);
	}

	public void GoNextCutScene () {
		m_CutIndex++;

		// 컷 씬 끝났으면
		if (m_CutIndex >= cutSceneGroupTransform.childCount) {
			StartChapterTitle ();
		} else {
			StartCutScene ();
		}
	}

	// 챕터 타이틀 시작
	private void StartChapterTitle () {
		if (SceneSingleton<CutSceneLoadManager>.Instance.isCutSceneByMainMenu) {
			SoundManager.Instance.StopMusic (1f);
			GotoMainMenu ();
		} else {
			SoundManager.Instance.StopMusic (2f);
			chapterTitle.Init (GotoMainMenu);
		}
	}

	public void GotoMainMenu () {
		// Guards against running twice, since the method is public and also passed as the chapter
		// title's callback.
		if (m_FinishedCutscene) {
			return;
		}
		m_FinishedCutscene = true;

		if (Global.Instance.IsPlayedPrologue ()) {
			string chapterId = SceneSingleton<CutSceneLoadManager>.Instance.chapterId;
			// Cut scenes opened from the main menu have an empty chapter id and record nothing; a
			// chapter is recorded and saved only the first time.
			if (!string.IsNullOrEmpty (chapterId) && !Global.Instance.IsPlayedCutScene (chapterId)) {
				Global.Instance.SetPlayedCutScene (chapterId);
				Global.Instance.SaveChapters ();
				if (chapterId == GameData.Instance.GetLastChapterId (Global.Instance.difficultyId)) {
					Global.Instance.IncreaseLog ("ClearChapter", 1, string.Empty);
				}
			}
			GlobalUi.Instance.sceneLoader.GotoMainMenu (SceneLoader.TransitionType.Door);
		} else {
			GlobalUi.Instance.sceneLoader.GotoGamePlay (SceneLoader.TransitionType.FadeInOut, "Waltz");
		}
	}
}
