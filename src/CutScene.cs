/*
 * Public handlers that forward to CutSceneManager (narration, next cut, main menu) or control
 * music. OnPlayMusic loads the asset bundle named by assetbundleBgmName in a coroutine; its
 * completion handler extracts the clip, unloads the bundle and plays the clip.
 */
using UnityEngine;

public class CutScene : MonoBehaviour
{
    [Header("TextId")]
    public string[] narrationTextIdArray;
    [Header("Music")]
    public string assetbundleBgmName;

    public void OnFinishCut()
    {
        SceneSingleton<CutSceneManager>.Instance.StartNarration(narrationTextIdArray);
    }

    public void OnNextCut()
    {
        SceneSingleton<CutSceneManager>.Instance.GoNextCutScene();
    }

    public void OnGotoMainMenu()
    {
        SceneSingleton<CutSceneManager>.Instance.GotoMainMenu();
    }

    public void OnPlayMusic()
    {
        OnDownloadBgm();
    }

    public void OnStopMusic(float fadeTime)
    {
        SoundManager.Instance.StopMusic(fadeTime);
    }

    void OnDownloadBgm()
    {
        // The bundle file name is lowercased, so "Bgm_A" loads "bgm_a.assetbundle", while the
        // extraction below uses the name as written.
        var fullname = assetbundleBgmName.ToLower() + ".assetbundle";

        var downloadImageCoroutineHolder = StartCoroutine(AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle
        (
            fullname,
            new AssetBundleLoader.OnDownloadCompleteEvent(OnFinishDownloadBgm)
        ));
    }

    void OnFinishDownloadBgm()
    {
        var audioClip = AssetBundleLoader.ExtractAsset<AudioClip>(assetbundleBgmName);

        // The bundle is unloaded right after extraction and before the clip is played.
        AssetBundleLoader.UnloadLoadedAssetbundle();

        SoundManager.Instance.PlayMusic(audioClip, 0f);
    }
}
