/*
 * Scrolls the staff roll RectTransform upward after the music starts, then ends the cut scene.
 * OnPlayMusic starts the bundle download and sets the live flag at once, so scrolling does not
 * wait for the music. Once the last text's bottom passes disappearLineY, Update clears the flag,
 * fades the music over one second and returns to the main menu, and it does this only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cutscene7StaffRoll : MonoBehaviour {

    public string assetbundleBgmName; // 이름은 소문자로만

    public float moveSpeed = 2f;

    /// <summary>
    /// 이 라인을 지난다면 텍스트가 사라진것으로 간주
    /// </summary>
    public float disappearLineY;

    public RectTransform moveTarget;
    public Text lastMoveTarget;

    private Vector2 m_CurrentPosition;

    private bool m_IsLive;

    void Awake()
    {
        // Starting position is cached, and Update only changes the y of this copy before writing
        // it back.
        m_CurrentPosition = moveTarget.anchoredPosition;
    }  

    public void OnStopMusic(float fadeTime)
    {
        SoundManager.Instance.StopMusic(fadeTime);
    }

    public void OnPlayMusic()
    {
        OnDownloadBgm();
        m_IsLive = true;
    }

    void OnDownloadBgm()
    {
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

        AssetBundleLoader.UnloadLoadedAssetbundle();

        SoundManager.Instance.PlayMusic(audioClip, 0f);
    }

    void Update()
    {
        if (!m_IsLive) return;

        // For example, moveSpeed 2 at 60 frames per second moves about 0.033 units per frame.
        m_CurrentPosition.y += moveSpeed * Time.deltaTime;
        moveTarget.anchoredPosition = m_CurrentPosition;

        // Bottom of the last text is roll y plus text y minus its preferred height; roll y 500,
        // text y -900 and height 40 give -440, compared against the line.
        if (moveTarget.anchoredPosition.y + lastMoveTarget.rectTransform.anchoredPosition.y - lastMoveTarget.preferredHeight > disappearLineY)
        {
            m_IsLive = false;
            SoundManager.Instance.StopMusic(1f);
            SceneSingleton<CutSceneManager>.Instance.GotoMainMenu();
        }
    }
}
