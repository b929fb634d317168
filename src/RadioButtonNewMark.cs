/*
 * Waits on enable until global state is initialized, then scans mandatory radio dialogues that
 * have not been shown yet. Each eligible one is queued on the radio button controller. The
 * new-mark image and its color looper are turned on only if at least one entry qualified.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RadioButtonNewMark : MonoBehaviour {
    public RadioButtonController radioButtonController;
    public ImageColorLooper colorLooper;
    public Image newMarkImage;

    private void OnEnable() {
        StartCoroutine(CheckNewMandatoryDialogues());
    }

    private IEnumerator CheckNewMandatoryDialogues() {
        // Hidden first so the mark stays off while waiting and stays off when nothing qualifies.
        newMarkImage.enabled = false;
        while (!Global.Instance.isInitialized) {
            yield return new WaitForEndOfFrame();
        }

        Dictionary<string, RadioDialogueInfo[]>.Enumerator iter = GameData.Instance.mandatoryRadioDialogues.GetEnumerator();
        string currentDifficultyId = Global.Instance.difficultyId;
        while (iter.MoveNext()) {
            if (!Global.Instance.IsShowedMandatoryRadioDialogue(iter.Current.Key)) {
                // An entry with a difficulty id only counts on that difficulty; one without it
                // applies to every difficulty. Only the first context entry is checked.
                if (!string.IsNullOrEmpty(iter.Current.Value[0].difficultyId)) {
                    if (currentDifficultyId != iter.Current.Value[0].difficultyId) {
                        continue;
                    }
                }

                string openStageId = iter.Current.Value[0].openStageId;
                if (string.IsNullOrEmpty(openStageId) || Global.Instance.GetStageTotalClearCount(openStageId) > 0) {
                    newMarkImage.enabled = true;
                    radioButtonController.AddMandatoryDialouges(iter.Current.Key);
                }
            }
        }

        // The looper follows the image, so it runs only when some dialogue was found.
        colorLooper.enabled = newMarkImage.enabled;
    }

    /// <summary>
    /// Reruns the whole scan; keys already queued are skipped by AddMandatoryDialouges.
    /// </summary>
    public void ResetNewMark() {
        OnEnable();
    }
}
