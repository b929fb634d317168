/*
 * Loads the selected bonus stage from an asset bundle while an opening animation plays, then hands
 * the stage and controller prefabs to BonusStageManager when the animation finishes. Start begins
 * both the data loading sequence and the animation. OnDownloadBonusStage picks and downloads the
 * bundle, and OnFinishDownloadBonusStage extracts the two prefabs into fields. FinishOpenAnimation
 * then passes them on and clears the fields.
 */
using UnityEngine;

public class BonusStageLoadManager : SceneSingleton<BonusStageLoadManager> {

	public GameObject uiCanvas;
	public BonusStageLoadingImage openAnimation;
	private GameObject m_BonusStageObject;
	private GameObject m_BonusStageControllerObject;
	private AtlasContainer m_AtlasContainer;

	public string bonusStageId { get; private set;}

	void Awake () {
		m_AtlasContainer = GetComponent<AtlasContainer> ();
	}

	void Start () {
		SceneSingleton<GameDataParser>.Instance.StartLoadingSequence (OnDownloadBonusStage);

		openAnimation.finishAnimation = FinishOpenAnimation;
		openAnimation.StartAnimation ();
	}

	private void OnDownloadBonusStage () {
		SoundManager.Instance.StopMusic (0.5f);
		bonusStageId = Global.Instance.selectedBonusStageId;
		// Must be set before BonusStageManager.Init, which builds its title sprite path from this
		// id.
		SceneSingleton<BonusStageManager>.Instance.bonusStageId = bonusStageId;

		string assetBundleName;

		// WitchIdolInfinity reuses the WitchIdol bundle, while the asset names extracted
		// afterwards still use the full id.
		if (bonusStageId == "WitchIdolInfinity") {
			assetBundleName = "WitchIdol".ToLower() + ".assetbundle";
		} else {
			assetBundleName = bonusStageId.ToLower() + ".assetbundle";
		}
		StartCoroutine (AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle (assetBundleName, OnFinishDownloadBonusStage));
	}

	private void OnFinishDownloadBonusStage () {
		m_BonusStageObject = AssetBundleLoader.ExtractAsset<GameObject> (bonusStageId);
		m_BonusStageControllerObject = AssetBundleLoader.ExtractAsset<GameObject> (bonusStageId + "Controller");

		// The bundle is unloaded only after both prefabs have been extracted from it.
		AssetBundleLoader.UnloadLoadedAssetbundle ();

		LoadBonusStageThumbnails ();

		// 이 스테이지의 gif 재생성을 멈췄다가 보여줄 때 다시 로딩하면 재생됨
		openAnimation.GetComponent<AnimationLoopUtil>().enabled = false;
	}

	private void FinishOpenAnimation () {
		SceneSingleton<BonusStageManager>.Instance.Init (m_BonusStageObject, m_BonusStageControllerObject);

		// BonusStageManager.Init instantiates its own copies, so these references are dropped
		// after the handoff.
		m_BonusStageObject = null;
		m_BonusStageControllerObject = null;
	}

	private void LoadBonusStageThumbnails () {
		m_AtlasContainer.Load ("Ui/BonusStageThumbnail", false);
	}

	// AtlasContainer&Sprite
	public Sprite GetSprite (string atlasName, string spriteName) {
		return m_AtlasContainer.GetSprite (atlasName, spriteName);
	}
}
