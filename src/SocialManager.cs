/*
 * Captures two close-up shots after a fight (the player and the last enemy killed), composes them
 * with a text label into one fixed-size image, and shares that image through an Android send
 * intent. The same component drives gameplay video recording through the Everyplay API: recording
 * start, face-camera permission and session, and stop with metadata. Capture runs as a coroutine:
 * SaveScreenShot, then ScreenShotWidhDelay, then ScreenShot. Composition runs as
 * SaveCombineScreenShot, then SaveCombineScreenShotWithDelay. Sharing expects both steps to have
 * finished in that order. Recording state is coordinated through event handlers that detach
 * themselves and through the m_IsInRecordingStoping flag.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SocialManager : SceneSingleton<SocialManager>
{
    /// <summary>
    /// Seconds the capture coroutine waits after the player shot before taking the recording
    /// thumbnail and the enemy shot.
    /// </summary>
    private const float k_ScreenShotDelay = 0.21f;

    /// <summary>
    /// Pixel sizes of the enemy and player captures. Each capture is read into a texture of exactly
    /// this size, and the matching orthographic camera size below sets how much of the world fills
    /// it.
    /// </summary>
    private const int k_EnemyScreenWidth = 250;

    private const int k_EnemyScreenHeight = 310;

    private const int k_PlayerScreenWidth = 70;

    private const int k_PlayerScreenHeight = 100;

    private const float k_EnemyCameraSize = 3;

    private const float k_PlayerCameraSize = 0.6f;

    /// <summary>
    /// Size of the final shared image. Screens smaller than this in either dimension are refused by
    /// IsSupportedScreenShot, and the combine step crops this rectangle from the centre of a
    /// full-screen render.
    /// </summary>
    private const int k_ScreenShotCombineWidth = 270;

    private const int k_ScreenShotCombineHeight = 390;

    /// <summary>
    /// The capture and combine textures are static, so they outlive this component. Each is created
    /// lazily once and then overwritten by every later capture.
    /// </summary>
    private static Texture2D m_EnemyTexture;

    private static Texture2D m_CombineTexture;

    public Camera screenShotCamera;

    public Canvas combineCanvas;

    public Text combineText;

    public RawImage playerImage;

    public RawImage enemyImage;

    public GameObject shareButton;

    /// <summary>
    /// Set once the combined image exists for the current capture pair. It is cleared whenever a
    /// new capture starts, so an older combine is never handed out for new shots.
    /// </summary>
    private bool m_HasCombine;

    private bool m_HasScreenShot;

    private readonly Vector3 k_PlayerPositionOffSet = new Vector3(0, 0.22f, 0);

    /// <summary>
    /// Callback waiting on a combine in progress. SaveCombineScreenShotWithDelay runs it and then
    /// clears it.
    /// </summary>
    public Action m_SaveCombineCompleteCallBack;

    private string m_ScreenShotUrl;

    /// <summary>
    /// True from StopRecording until the recording-stopped event arrives. StartRecordingWithDelay
    /// waits on it, so a new recording does not begin while the previous one is still stopping.
    /// </summary>
    private bool m_IsInRecordingStoping;

    private static Texture2D m_RecordingThumbnailTexture;

    /// <summary>
    /// Static, so the one-time recorder setup in DefaultSetEveryPlay runs once per app run even if
    /// this component is recreated with a new scene.
    /// </summary>
    private static bool m_DidDefaultSetEveryPlay;

    /// <summary>
    /// Remembered across scenes, so the face-camera permission is requested only until it has been
    /// granted once.
    /// </summary>
    private static bool m_RecordingPermissionGranted;

    private bool m_HasRecord;

    private static Texture2D m_PlayerTexture = null;

    /// <summary>
    /// Setting this also shows or hides the share button, so the button is visible only while a
    /// finished capture pair exists.
    /// </summary>
    private bool hasScreenShot
    {
        get { return m_HasScreenShot; }
        set
        {
            m_HasScreenShot = value;
            shareButton.gameObject.SetActive(hasScreenShot);
        }
    }

    public bool hasRecord
    {
        get { return m_HasRecord ? true : false; }
        set { m_HasRecord = value; }
    }

    private void Start()
    {
        // The share file lives under persistent data, and ShareScreenShot overwrites it on every
        // share.
        m_ScreenShotUrl = Application.persistentDataPath + "/ScreenShotCombine.png";
        // Clears capture state on scene start. ReleaseHasRecording also stops any recording still
        // running from before.
        ReleaseHasScreenShot();
        ReleaseHasRecording();
        DefaultSetEveryPlay();
    }

    public void OnOpenSocialButtonClick()
    {
        if (!hasScreenShot)
        {
            return;
        }

        SceneSingleton<StagePopupManager>.Instance.ShowSocialSharePopup();
    }

    private void DefaultSetEveryPlay()
    {
        if (m_DidDefaultSetEveryPlay)
        {
            return;
        }

        m_DidDefaultSetEveryPlay = true;
        m_IsInRecordingStoping = false;
        // Scale that makes the screen cover the combine size. On a 1080x1920 screen this is
        // max(270/1080, 390/1920) = max(0.25, 0.203) = 0.25, so the texture below is created as
        // 480 by 270.
        float ratio = Mathf.Max(k_ScreenShotCombineWidth / (float)Screen.width,
            k_ScreenShotCombineHeight / (float)Screen.height);
        m_RecordingThumbnailTexture = new Texture2D(Mathf.CeilToInt(Screen.height * ratio),
            Mathf.CeilToInt(Screen.width * ratio), TextureFormat.RGB565, false);
        Everyplay.SetDisableSingleCoreDevices(true);
        // The recorder writes thumbnails into this texture when TakeThumbnail is called, and
        // GetRecordingThumbnail returns this same object.
        Everyplay.SetThumbnailTargetTexture(m_RecordingThumbnailTexture);
    }

    public IEnumerator StartRecordingWithDelay()
    {
        print("******* StartRecording ********");
        if (!IsSupportRecoding()
            || !Global.Instance.useRecording)
        {
            yield break;
        }

        // Waits frame by frame for a pending stop to finish. If the scene changes meanwhile, the
        // loop ends and StartRecording returns early on its scene check.
        while (m_IsInRecordingStoping
               && GlobalUi.Instance.sceneLoader.currentSceneName == "GamePlay")
        {
            yield return null;
        }
        StartRecording();
    }

    private void StartRecording()
    {
        if (GlobalUi.Instance.sceneLoader.currentSceneName != "GamePlay")
        {
            return;
        }

        // hasRecord stays false until the RecordingStarted event confirms that recording began.
        hasRecord = false;
        if (Everyplay.IsReadyForRecording())
        {
            // Removing before adding keeps exactly one subscription when this runs more than once.
            Everyplay.RecordingStarted -= OnRecordingStarted;
            Everyplay.RecordingStarted += OnRecordingStarted;
            Everyplay.StartRecording();
        }
        else
        {
            // Recorder not ready yet, so this retries from the ready event, which calls
            // StartRecording again and rechecks the scene.
            Everyplay.ReadyForRecording -= OnReadyForRecording;
            Everyplay.ReadyForRecording += OnReadyForRecording;
        }
    }

    private void OnReadyForRecording(bool enabled)
    {
        Everyplay.ReadyForRecording -= OnReadyForRecording;
        StartRecording();
    }

    private void OnRecordingStarted()
    {
        // The handler detaches itself, so a later StartRecording must subscribe again.
        hasRecord = true;
        Everyplay.RecordingStarted -= OnRecordingStarted;
        print("******* OnThumbnailTakeComplete ********");
        OnStartFaceCame();
    }

    private void OnStartFaceCame()
    {
        print("******* OnThumbnailTakeComplete ********");
        if (!Global.Instance.useRecordingFaceCam)
        {
            return;
        }

        // With permission already known, the session starts at once. Otherwise the permission
        // callback re-enters this method only when access is granted, and a refusal ends the
        // face-camera path.
        if (m_RecordingPermissionGranted)
        {
            print("******* FaceCamStartSession ********");
            Everyplay.FaceCamSetPreviewVisible(true);
            Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopRight);
            Everyplay.FaceCamStartSession();
        }
        else
        {
            Everyplay.FaceCamRecordingPermission -= OnCheckFaceCamRecordingPermission;
            Everyplay.FaceCamRecordingPermission += OnCheckFaceCamRecordingPermission;
            Everyplay.FaceCamRequestRecordingPermission();
        }
    }

    private void OnCheckFaceCamRecordingPermission(bool granted)
    {
        Everyplay.FaceCamRecordingPermission -= OnCheckFaceCamRecordingPermission;
        m_RecordingPermissionGranted = granted;
        if (m_RecordingPermissionGranted)
        {
            OnStartFaceCame();
        }
    }

    public void StopRecording()
    {
        if (Everyplay.IsRecording())
        {
            // Metadata is set before the stop so it is attached to the recording being finished.
            // The stage title is looked up through the current stage's text id.
            Everyplay.SetMetadata("level_title",
                GameData.Instance.text[GameData.Instance.stages[Global.Instance.stageId].titleNameTextId]);
            Everyplay.SetMetadata("game_name", GameData.Instance.text["GameTitle"]);
            m_IsInRecordingStoping = true;
            Everyplay.StopRecording();
            // The stopped handler clears m_IsInRecordingStoping and detaches itself.
            Everyplay.RecordingStopped -= OnRecordingStoped;
            Everyplay.RecordingStopped += OnRecordingStoped;
            Everyplay.FaceCamStopSession();
        }
        print("******* StopRecording ********");
    }

    private void OnRecordingStoped()
    {
        Everyplay.RecordingStopped -= OnRecordingStoped;
        m_IsInRecordingStoping = false;
    }

    public void ReleaseHasRecording()
    {
        hasRecord = false;
        StopRecording();
        print("******* ReleaseHasRecording ********");
    }

    public static bool IsSupportedScreenShot()
    {
        // The combine crop needs the screen to be at least 270x390. Otherwise the crop offsets in
        // SaveCombineScreenShotWithDelay would be negative.
        if (Screen.width < k_ScreenShotCombineWidth || Screen.height < k_ScreenShotCombineHeight)
        {
            return false;
        }

        return true;
    }

    private void ReleaseHasScreenShot()
    {
        hasScreenShot = false;
        m_HasCombine = false;
        m_SaveCombineCompleteCallBack = null;
        // The capture camera stays disabled except inside ScreenShot, so it does not render on its
        // own every frame.
        screenShotCamera.enabled = false;
    }

    public void SaveScreenShot(Transform lastDeadEnemy)
    {
        // Flags are reset before the checks, so a refused or null capture still leaves the share
        // button hidden and any older combine invalidated.
        hasScreenShot = false;
        m_HasCombine = false;

        if (lastDeadEnemy == null)
        {
            return;
        }

        if (! IsSupportedScreenShot())
        {
            return;
        }

        StartCoroutine(ScreenShotWidhDelay(lastDeadEnemy));
    }

    private IEnumerator ScreenShotWidhDelay(Transform lastDeadEnemy)
    {
        // The player is captured first. The enemy shot and the recording thumbnail come 0.21 s
        // later, and only then is hasScreenShot set.
        ScreenShotPlayer();
        yield return new WaitForSeconds(k_ScreenShotDelay);
        if (Everyplay.IsRecording())
        {
            Everyplay.TakeThumbnail();
        }
        ScreenShotEnemy(lastDeadEnemy);
        hasScreenShot = true;
    }

    private void ScreenShotPlayer()
    {
        var currentScreenShotCameraTransform = screenShotCamera.transform;
        // The camera is centred slightly above the player's pivot. It takes the main camera's
        // depth so it sees the same scene layers from the same distance.
        Vector3 characterPosition = SceneSingleton<StageManager>.Instance.playerObject.transform.position
                                    + k_PlayerPositionOffSet;
        characterPosition.z = SceneSingleton<CameraManager>.Instance.mainCamera.transform.position.z;
        currentScreenShotCameraTransform.position = characterPosition;
        screenShotCamera.orthographicSize = k_PlayerCameraSize;

        if (m_PlayerTexture == null)
        {
            m_PlayerTexture = new Texture2D(k_PlayerScreenWidth, k_PlayerScreenHeight, TextureFormat.ARGB32, false);
        }
        ScreenShot(m_PlayerTexture);
    }

    private void ScreenShotEnemy(Transform lastDeadEnemy)
    {
        var currentScreenShotCameraTransform = screenShotCamera.transform;
        Vector3 lastEnemyPosition = lastDeadEnemy.position;
        lastEnemyPosition.z = SceneSingleton<CameraManager>.Instance.mainCamera.transform.position.z;
        currentScreenShotCameraTransform.position = lastEnemyPosition;
        screenShotCamera.orthographicSize = k_EnemyCameraSize;

        if (m_EnemyTexture == null)
        {
            m_EnemyTexture = new Texture2D(k_EnemyScreenWidth, k_EnemyScreenHeight, TextureFormat.ARGB32, false);
        }
        ScreenShot(m_EnemyTexture);
    }

    private void ScreenShot(Texture2D targetTexture)
    {
        // A temporary render target with a 24-bit depth buffer, sized to the destination texture
        // so ReadPixels copies it one to one.
        var renderTexture = new RenderTexture(targetTexture.width, targetTexture.height, 24);
        screenShotCamera.enabled = true;
        screenShotCamera.targetTexture = renderTexture;
        // ReadPixels reads from RenderTexture.active, so this must be set before the read and
        // reset afterwards.
        RenderTexture.active = renderTexture;
        screenShotCamera.Render();
        // Only the CPU copy is updated here. Apply is called later in
        // SaveCombineScreenShotWithDelay before the textures are shown.
        targetTexture.ReadPixels(new Rect(0, 0, targetTexture.width, targetTexture.height), 0, 0);
        RenderTexture.active = null;
        screenShotCamera.targetTexture = null;
        screenShotCamera.enabled = false;
        // The temporary target is destroyed every call, so each capture allocates a fresh one.
        Destroy(renderTexture);
    }

    public Texture2D GetRecordingThumbnail()
    {
        // Stops recording first, so the returned thumbnail reflects the finished recording.
        StopRecording();
        return m_RecordingThumbnailTexture;
    }

    public Texture2D GetCombineTexture()
    {
        return m_CombineTexture;
    }

    public bool SaveCombineScreenShot(Action saveCombineCompleteCallBack)
    {
        if (!hasScreenShot)
        {
            return false;
        }

        // A combine already built for this capture pair is reused, and the callback runs
        // synchronously before this method returns.
        if (m_HasCombine)
        {
            saveCombineCompleteCallBack();
            return true;
        }

        m_SaveCombineCompleteCallBack = saveCombineCompleteCallBack;
        StartCoroutine(SaveCombineScreenShotWithDelay());
        return true;
    }

    private IEnumerator SaveCombineScreenShotWithDelay()
    {
        combineCanvas.gameObject.SetActive(true);
        // Uploads the pixels read in ScreenShot, so the RawImages display the new captures.
        m_PlayerTexture.Apply();
        m_EnemyTexture.Apply();
        playerImage.texture = m_PlayerTexture;
        enemyImage.texture = m_EnemyTexture;
        // Waits for the end of the frame so the activated canvas and its images are laid out
        // before rendering.
        yield return new WaitForEndOfFrame();
        var currentStageInfo = GameData.Instance.stages[Global.Instance.stageId];
        // The label format receives the date as MM/dd/yyyy, the floor string and the stage title,
        // in that order.
        combineText.text = string.Format(GameData.Instance.text["SocialShare_PictureLabel"],
            UnbiasedTime.Instance.Now().ToString("MM/dd/yyyy"), Utils.GetFloorString(currentStageInfo.floorNumber),
            GameData.Instance.text[currentStageInfo.titleNameTextId]);

        if (m_CombineTexture == null)
        {
            m_CombineTexture = new Texture2D(k_ScreenShotCombineWidth, k_ScreenShotCombineHeight, TextureFormat.RGB24, false);
        }
        var canvasCamera = combineCanvas.worldCamera;
        canvasCamera.enabled = true;
        // The canvas is rendered full screen and the combine rectangle is cropped from its centre.
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        canvasCamera.targetTexture = renderTexture;
        canvasCamera.Render();
        RenderTexture.active = renderTexture;
        // On a 1080x1920 screen the offsets are (1080-270)*0.5 = 405 and (1920-390)*0.5 = 765, so
        // the crop spans x 405–675 and y 765–1155.
        float screenPerW = (Screen.width - k_ScreenShotCombineWidth) * 0.5f;
        float screenPerH = (Screen.height - k_ScreenShotCombineHeight) * 0.5f;
        m_CombineTexture.ReadPixels(new Rect(screenPerW, screenPerH, k_ScreenShotCombineWidth, k_ScreenShotCombineHeight), 0, 0);
        m_CombineTexture.Apply();
        canvasCamera.enabled = false;
        combineCanvas.gameObject.SetActive(false);
        RenderTexture.active = null;
        canvasCamera.targetTexture = null;
        Destroy(renderTexture);
        // Marks the combine as done before invoking the callback, so a nested
        // SaveCombineScreenShot call reuses it.
        m_HasCombine = true;
        if (m_SaveCombineCompleteCallBack != null)
        {
            m_SaveCombineCompleteCallBack();
        }
        m_SaveCombineCompleteCallBack = null;
    }

    public static bool IsSupportRecoding()
    {
        return Everyplay.IsRecordingSupported();
    }

    public void ShareScreenShot()
    {
        if (!hasScreenShot)
        {
            return;
        }

        // Uses the combined texture, so SaveCombineScreenShot must have completed first.
        // hasScreenShot only means that the two raw captures exist.
        File.WriteAllBytes(m_ScreenShotUrl, m_CombineTexture.EncodeToPNG());
        string subject = GameData.Instance.text["SocialShare_Subject"];
        string content = GameData.Instance.text["SocialShare_Text"]
                         + "\n"
                         + GameData.Instance.text["GooglePlay"] + ": " + GameData.Instance.etc.googlePlayUrl
                         + "\n"
                         + GameData.Instance.text["AppStore"] + ": " + GameData.Instance.etc.appStoreUrl;
        // Builds an Android ACTION_SEND intent carrying the PNG stream plus the title, text and
        // subject extras.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObj = new AndroidJavaObject("android.content.Intent");
        intentObj.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObj = uriClass.CallStatic<AndroidJavaObject>("parse",
            new object[]{"file://" + m_ScreenShotUrl});
        intentObj.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObj);
        intentObj.Call<AndroidJavaObject>("setType", "image/png");
        intentObj.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), GameData.Instance.text["SocialShare_Title"]);
        intentObj.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), content);
        intentObj.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // A chooser wraps the intent and is started from the current Unity activity, so the user
        // can pick the share target.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObj, GameData.Instance.text["SocialShare_Subject"]);
        currentActivity.Call("startActivity", chooser);
    }
}
