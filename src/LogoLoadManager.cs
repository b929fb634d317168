/*
 * Keeps the logo animation off until Start. OnStartGame runs the shared data loading sequence and
 * initializes LogoManager once that sequence completes.
 */
using UnityEngine;

public class LogoLoadManager : SceneSingleton<LogoLoadManager> {
    public GameObject uiCanvas;
    public Animator logoAnimator;

    void Awake() {
        logoAnimator.enabled = false;
    }

    void Start() {
        logoAnimator.enabled = true;       
    }

    public void OnStartGame() {
        SceneSingleton<GameDataParser>.Instance.StartLoadingSequence(OnFinishDownloadGameData);
    }

    void OnFinishDownloadGameData() {
        SceneSingleton<LogoManager>.Instance.Init();
    }
}
