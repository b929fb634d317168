/*
 * Chooses which cut scene to show, downloads its asset bundle, places the extracted panel on the
 * UI canvas and starts CutSceneManager. A cut scene id left in the static field by the main menu
 * takes priority. Otherwise the current chapter's cut scene is used once the prologue has been
 * played, or CutScene0 before that.
 */
using UnityEngine;

public class CutSceneLoadManager : SceneSingleton<CutSceneLoadManager> {
	
	public static string targetCutSceneIdByMainMenu = string.Empty;

	public GameObject uiCanvas;

	public string cutSceneId { get; private set;}
	public string chapterId { get; private set;}
	public bool isCutSceneByMainMenu { get; private set; }

	void Start () {
		GlobalUi.Instance.sceneLoader.PrepareFadeIn ();
		SceneSingleton<GameDataParser>.Instance.StartLoadingSequence (OnDownloadCutScene);
	}
	
	private void OnDownloadCutScene () {
		if (!string.IsNullOrEmpty (targetCutSceneIdByMainMenu)) {
			cutSceneId = targetCutSceneIdByMainMenu;
			// Cleared on use, so a later load without a main-menu request falls back to the
			// chapter choice.
			targetCutSceneIdByMainMenu = string.Empty;
			chapterId = string.Empty;
			isCutSceneByMainMenu = true;
			Global.Instance.isBackWhenCutSceneByMainMenu = true;
		} else {
			isCutSceneByMainMenu = false;
			Global.Instance.isBackWhenCutSceneByMainMenu = false;

			if (Global.Instance.IsPlayedPrologue ()) {
				chapterId = Global.Instance.chapterId;
				cutSceneId = GameData.Instance.chapters[chapterId].cutSceneId;
			} else {
				chapterId = string.Empty;
				cutSceneId = "CutScene0";
			}
		}

		string assetBundleName = cutSceneId.ToLower() + ".assetbundle";
		StartCoroutine (AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle (assetBundleName, OnFinishDownloadCutScene));
	}

	private void OnFinishDownloadCutScene () {
		GameObject cutSceneObject = AssetBundleLoader.ExtractAsset<GameObject> (cutSceneId);

		Transform panelTransform = Instantiate (cutSceneObject).transform;
		panelTransform.SetParent (uiCanvas.transform, false);
		// As first sibling the panel renders behind the canvas's other children.
		panelTransform.SetAsFirstSibling ();

		// Must be assigned before Init, which hides and steps through this panel's children.
		SceneSingleton<CutSceneManager>.Instance.cutSceneGroupTransform = panelTransform;

		AssetBundleLoader.UnloadLoadedAssetbundle ();

		SceneSingleton<CutSceneManager>.Instance.Init ();
	}
}
