/*
 * Waits for the shared game-data loading sequence, then loads the chosen helmet and body sprites
 * onto the staff-roll player and starts the staff roll. The roll's BGM is fetched from an asset
 * bundle only when no music is already playing. That download runs from OnDownloadBgm to the
 * loader's completion callback OnFinishDownloadBgm, which takes the clip out of the bundle,
 * unloads the bundle and plays the clip.
 */
using UnityEngine;

/// <summary>
/// スタッフロール用ロード処理
/// </summary>
public class StaffRollLoadManager : SceneSingleton<StaffRollLoadManager>
{
    public GameObject uiCanvas;
    public delegate void OnBgmDownloadCallbackEvent(AudioClip audioClip);

    //----------------------------------------------------------------------
    // UNITYLIFECYCLE
    //----------------------------------------------------------------------
    private void Start()
    {
        // OnLoadAll is passed as the completion callback, so none of the scene setup below runs
        // before game data is ready.
        SceneSingleton<GameDataParser>.Instance.StartLoadingSequence(OnLoadAll);
    }

    //----------------------------------------------------------------------
    // PUBLIC
    //----------------------------------------------------------------------
    public SpriteLateUpdater playerHelmetLateUpdater;
    public SpriteLateUpdater playerBodyLateUpdater;

    //----------------------------------------------------------------------
    // PRIVATE
    //----------------------------------------------------------------------
    private void OnLoadAll()
    {
        // 選択ヘルメットのロード
        string helmetFilePath = "Player/Helmets/" + Global.Instance.helmetIdForResourceLoad;
        // The path is built from the helmet id meant for resource loading, not the plain helmet
        // id; StageLoadManager builds the same path.
        playerHelmetLateUpdater.Load(helmetFilePath);

        // プレイヤーの体のロード
        string playerBodyFilePath = "Player/Bodies/" + Global.Instance.playerId;
        playerBodyLateUpdater.Load(playerBodyFilePath);

        // StaffRollManager.Init starts the fade-in, the elevator sound and the timed page
        // animation.
        SceneSingleton<StaffRollManager>.Instance.Init();

        // When music is already playing, the staff-roll BGM is never fetched and the current track
        // keeps playing.
        if (!SoundManager.Instance.isMusicPlaying)
        {
            OnDownloadBgm();
        }
    }

    public void OnDownloadBgm()
    {
        // Bundle file names follow the same lowercase name plus ".assetbundle" pattern that
        // StageLoadManager uses for every bundle it loads.
        string audioAssetBundleName = "bgm_staffroll".ToLower() + ".assetbundle";
        StartCoroutine(AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle(audioAssetBundleName, OnFinishDownloadBgm));
    }

    private void OnFinishDownloadBgm()
    {
        AudioClip audioClip = AssetBundleLoader.ExtractAsset<AudioClip>("bgm_staffroll");
        // The clip is extracted first because unloading releases the bundle it is read from.
        AssetBundleLoader.UnloadLoadedAssetbundle();

        SoundManager.Instance.PlayMusic(audioClip, 0);
    }
}
