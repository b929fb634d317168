/*
 * Picks which radio dialogue to play each time the radio button is clicked. Keys queued through
 * AddMandatoryDialouges play first, one per click, in queue order. Once the queue is empty, a
 * click picks a random numbered dialogue key inside the current difficulty's range. It then walks
 * forward from that key, wrapping around, until it finds an entry whose stage and difficulty
 * conditions are met.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadioButtonController : MonoBehaviour {
    /// <summary>
    /// Mandatory dialogue keys waiting to be played; AddMandatoryDialouges keeps duplicates out of
    /// it.
    /// </summary>
    private Queue<string> m_MandatoryDialogueQueue = new Queue<string>();

    /// <summary>
    /// 라디오 버튼의 클릭 조건이 되었다. 한번 클릭될 때 한 가지 대화 꺼리가 나와야 한다.
    /// 난이도가 높아지면 등장하는 캐릭터도 그에 맞게 나와야 한다.
    /// RadioDialogues 구조: { "id" : [ { context }, { context }, ...    ] }
    /// MandatoryRadioDialogues: [ { "openStageId": "id", "redioDialogues": [ { context }, { context } ] } ]
    /// </summary>
    public void OnClickRadio() {
        if (m_MandatoryDialogueQueue.Count > 0) {
            SceneSingleton<MainMenuManager>.Instance.communicationPanel.StartMandatoryRadioDialogue(m_MandatoryDialogueQueue.Dequeue());

        } else {
            DifficultyInfo info = GameData.Instance.difficulties[Global.Instance.difficultyId];
            int startPoint = info.radioDialogueStartPoint;
            // The last difficulty has no next id, so its range runs up to the number of dialogue
            // keys. Otherwise the range ends one before the next difficulty's start, e.g. start 20
            // and next start 31 give keys 20 to 30.
            int endPoint = GameData.Instance.radioDialogues.Keys.Count;
            if (!string.IsNullOrEmpty(info.nextDifficultyId)) {
                endPoint = GameData.Instance.difficulties[info.nextDifficultyId].radioDialogueStartPoint - 1;
            }

            // The int overload of Random.Range excludes its maximum, so adding one makes endPoint
            // itself selectable.
            int randomValue = Random.Range(startPoint, endPoint + 1);
            string openStageId;
            string currentDifficultyId = Global.Instance.difficultyId;
            // Makes one try per key in the range, so each key is checked at most once. Only the
            // first entry of each key decides eligibility. If none qualifies, nothing plays and
            // nothing is logged.
            for (int index = startPoint; index <= endPoint; index++) {
                RadioDialogueInfo radioDialogueInfo = GameData.Instance.radioDialogues[randomValue.ToString()][0];
                openStageId = radioDialogueInfo.openStageId;
                if (string.IsNullOrEmpty(openStageId) || Global.Instance.GetStageTotalClearCount(openStageId) > 0) {
                    if (string.IsNullOrEmpty(radioDialogueInfo.difficultyId) || radioDialogueInfo.difficultyId == currentDifficultyId) {
                        SceneSingleton<MainMenuManager>.Instance.communicationPanel.StartRadioDialogue(randomValue.ToString());
                        Global.Instance.IncreaseLog("Radio", 1, string.Empty);
                        return;
                    }
                }
                // Wraps to the start of the range, e.g. range 20..30 starting at 28 visits 28, 29,
                // 30, 20, ... 27.
                randomValue++;
                if (randomValue > endPoint) {
                    randomValue = startPoint;
                }
            }
        }
    }

    /// <summary>
    /// Enqueues the key only if it is not already waiting, so repeated scans do not queue it twice.
    /// </summary>
    public void AddMandatoryDialouges(string mandatoryRadioDialogueKey) {
        if (m_MandatoryDialogueQueue.Contains(mandatoryRadioDialogueKey)) return;

        m_MandatoryDialogueQueue.Enqueue(mandatoryRadioDialogueKey);
    }

}
