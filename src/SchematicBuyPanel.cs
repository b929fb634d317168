/*
 * Builds and refreshes the schematic shop slots. Load picks one of three states: locked until a
 * menu dialogue flag is present, an all-maxed notice when no shop schematics remain, or the item
 * list padded with empty slots up to three. When slots already exist, new ones are put in front of
 * the old ones, and OnFinishAnimation later removes the old ones and re-enables clicks. A
 * repeating UpdateTime shows the countdown and, once Global reports the refresh time has passed,
 * rerolls, saves and reloads. The player can also pay platinum coins to refresh at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SchematicBuyPanel : MonoBehaviour {
    public Transform schematicItemListTransform;
    public GameObject schematicItemPanelPrefab;
    public GameObject schematicItemEmptyPrefab;
    public Text schematicTimerText;

    public GameObject promotionObject;
    public Text timerText;

    public GameObject noticeObject;
    public Text noticeText;

    /// <summary>
    /// Found in a parent on the first Load; its top padding is -100 while buying is off and 0 while
    /// items are shown.
    /// </summary>
    private VerticalLayoutGroup m_ParentVerticalLayoutGroup;
    private Animator m_Animator;

    private void Awake() {
        m_Animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Stops the countdown while hidden; StartRepeatUpdateTime starts it again.
    /// </summary>
    private void OnDisable() {
        CancelInvoke("UpdateTime");
    }

    public void Load() {
        if (m_ParentVerticalLayoutGroup == null) {
            m_ParentVerticalLayoutGroup = GetComponentInParent<VerticalLayoutGroup>();
        }

        var shopSchematics = Global.Instance.GetShopSchematics();

        // 시카타 코드 획득 전이라면 자물쇠
        if (!Global.Instance.ContainMenuDialogue("ClearStageUlrich")) {
            DeactiveBuy();
            // The normal-mode floor prefix plus the floor number of stage "Ulrich" fills the
            // locked message.
            var floorNumber = GameData.Instance.text["DifficultyFloorPrefix_Normal"] + GameData.Instance.stages["Ulrich"].floorNumber;
            noticeText.text = string.Format(GameData.Instance.text["ShopUI_LockedSchematicShop"], floorNumber);
            m_Animator.SetTrigger(MetaData.k_Hash_Idle);

        } else if (shopSchematics.Count == 0) {
            // Old slots are removed before three visible empty placeholders are added.
            Utils.DestoryChildrens(schematicItemListTransform);
            DeactiveBuy();
            noticeText.text = GameData.Instance.text["ShopUI_AllWeaponMax"];
            m_Animator.SetTrigger(MetaData.k_Hash_Idle);

            Global.Instance.ResetShopSchematicStartTime(-GameData.Instance.etc.shopSchematicRefreshTime);
            // The countdown keeps running in this state, so a timed refresh can still restock the
            // shop; the first tick comes after half a second.
            CancelInvoke("UpdateTime");
            InvokeRepeating("UpdateTime", 0.5f, 0.5f);

        } else {
            promotionObject.SetActive(true);
            noticeObject.SetActive(false);
            m_ParentVerticalLayoutGroup.padding.top = 0;

            // Existing children mean this is a reload, so the swap animation plays instead of an
            // idle start.
            bool isAnimation = schematicItemListTransform.childCount > 0 ? true : false;

            // 상품 슬롯 3개 미만에 대한 빈 데이터 생성
            for (int index = 0; index < 3 - shopSchematics.Count; index++) {
                GameObject newEmptyData = Instantiate(schematicItemEmptyPrefab) as GameObject;
                newEmptyData.transform.SetParent(schematicItemListTransform, false);
                newEmptyData.transform.SetAsFirstSibling();
                newEmptyData.GetComponent<CanvasGroup>().alpha = 0f;
            }

            // 상품 슬롯 데이터 생성
            var iter = shopSchematics.GetEnumerator();
            while (iter.MoveNext()) {
                var uniqueId = iter.Current.Key;

                GameObject newSchmematicItemData = Instantiate(schematicItemPanelPrefab) as GameObject;
                newSchmematicItemData.transform.SetParent(schematicItemListTransform, false);
                newSchmematicItemData.transform.SetAsFirstSibling();
                SchematicItemInfo schematicItemInfo = newSchmematicItemData.GetComponent<SchematicItemInfo>();
                schematicItemInfo.Load(uniqueId);
            }

            // 데이터 개수에 맞는 애니매이션 조절
            if (isAnimation) {
                // Every slot, old and new, stops taking clicks during the animation;
                // OnFinishAnimation turns clicks back on.
                for (int index = 0; index < schematicItemListTransform.childCount; index++) {
                    schematicItemListTransform.GetChild(index).GetComponent<CanvasGroup>().blocksRaycasts = false;
                }
                m_Animator.SetTrigger(MetaData.k_Hash_Active);

            } else {
                m_Animator.SetTrigger(MetaData.k_Hash_Idle);
                StartRepeatUpdateTime();
            }
        }
    }

    /// <summary>
    /// Deletes from the last child down to index 3, so the new slots at the front survive and
    /// indices stay valid while deleting. Destroy takes effect at the end of the frame, so the next
    /// loop still visits those children.
    /// </summary>
    public void OnFinishAnimation() {
        // 생성된 청약 슬롯 메모리 정리
        for (int index = schematicItemListTransform.childCount - 1; index >= 3; index--) {
            Destroy(schematicItemListTransform.GetChild(index).gameObject);
        }

        // 구매 가능하도록 설정
        for (int index = 0; index < schematicItemListTransform.childCount; index++) {
            schematicItemListTransform.GetChild(index).GetComponent<CanvasGroup>().blocksRaycasts = true;
        }

        StartRepeatUpdateTime();
    }

    public void Reset() {
        // Rebuilds from scratch when the refresh time has passed or old slots from an unfinished
        // swap remain. Otherwise it keeps the slots and resets each item, skipping children
        // without a SchematicItemInfo.
        if (Global.Instance.IsAboveTimeShopSchematic() || schematicItemListTransform.childCount > 3) {
            StartCoroutine(Reload());
        } else {
            StartRepeatUpdateTime();
            for (int index = 0; index < schematicItemListTransform.childCount; index++) {
                var schematicItemInfo = schematicItemListTransform.GetChild(index).GetComponent<SchematicItemInfo>();
                if (schematicItemInfo != null) {
                    schematicItemInfo.Reset();
                }
            }
        }
    }

    /// <summary>
    /// Waiting one frame lets the deferred Destroy calls finish, so Load sees no children and takes
    /// the idle path instead of the swap animation.
    /// </summary>
    private IEnumerator Reload() {
        Utils.DestoryChildrens(schematicItemListTransform);
        yield return new WaitForEndOfFrame();
        Load();
    }

    /// <summary>
    /// Swaps the promotion for the notice and appends three fully visible empty slots.
    /// </summary>
    private void DeactiveBuy() {
        promotionObject.SetActive(false);
        noticeObject.SetActive(true);
        m_ParentVerticalLayoutGroup.padding.top = -100;
        for (int index = 0; index < 3; index++) {
            GameObject newEmptyData = Instantiate(schematicItemEmptyPrefab) as GameObject;
            newEmptyData.transform.SetParent(schematicItemListTransform, false);
            newEmptyData.GetComponent<CanvasGroup>().alpha = 1f;
        }
    }

    /// <summary>
    /// Cancelling first keeps repeated calls from stacking two repeating invokes. The direct call
    /// fills the timer text without waiting half a second.
    /// </summary>
    private void StartRepeatUpdateTime() {
        CancelInvoke("UpdateTime");
        UpdateTime();
        InvokeRepeating("UpdateTime", 0.5f, 0.5f);
    }

    /// <summary>
    /// E.g. a refresh time of 3600 s and 4000 s elapsed give a remainder of 400 and a countdown of
    /// 3200 s. When Global reports the time has passed, the remainder goes to
    /// ResetShopSchematicStartTime, then the shop is rerolled, saved and reloaded.
    /// </summary>
    private void UpdateTime() {
        int refreshTime = GameData.Instance.etc.shopSchematicRefreshTime;
        int elapsedTime = (int)(Utils.GetElapsedTime(Global.Instance.shopSchematicStartTime).TotalSeconds);
        int reaminingTime = elapsedTime % refreshTime;
        int fillTime = refreshTime - reaminingTime;

        if (fillTime >= 0) {
            schematicTimerText.text = Utils.TimeToStringHHMMSS(fillTime, true);
            if (Global.Instance.IsAboveTimeShopSchematic()) {
                Global.Instance.ResetShopSchematicStartTime(-reaminingTime);
                RefreshShopSchematics();
                Load();
            }
        } else {
            schematicTimerText.text = "00 : 00 : 00";
        }
    }

    private void RefreshShopSchematics() {
        Global.Instance.RefreshShopSchematics();
        Global.Instance.SaveResources();
        Global.Instance.SaveShopSchematics();
    }

    /// <summary>
    /// With too few coins this opens the cash shop. Otherwise it shows a confirm popup with the
    /// cost, which calls RefreshSopSchematicsUsingCoin on confirm.
    /// </summary>
    public void OnRefreshButtonEvent() {
        var needCoin = GameData.Instance.etc.shopSchematicRefreshCost;
        if (Global.Instance.platinumCoin < needCoin) {
            GlobalUi.Instance.globalPopup.ShowCashShopPopupPanel();
            return;
        }

        string confirmMessage = string.Format(GameData.Instance.text["Popup_RefreshSchematicShop"], needCoin);
        SceneSingleton<MainMenuPopupManager>.Instance.ShowNormalPopup(confirmMessage, false, RefreshSopSchematicsUsingCoin);
    }

    /// <summary>
    /// Coins are taken before the reroll, and Load runs right after it; since slots exist, the swap
    /// animation plays. The timer start is reset with 0, shop and resources are saved, and a cloud
    /// save runs. The analytics event gets the cost and the value DecreasePlatinumCoin returned.
    /// </summary>
    private void RefreshSopSchematicsUsingCoin() {
        int previousCoin = Global.Instance.DecreasePlatinumCoin(GameData.Instance.etc.shopSchematicRefreshCost);
        Global.Instance.RefreshShopSchematics();
        Load();
        Global.Instance.ResetShopSchematicStartTime(0);
        Global.Instance.SaveShopSchematics();
        Global.Instance.SaveResources();
        NativeManager.Instance.SaveDataToCloud_Auto();

        GlobalUi.Instance.spectrum.EconomySinkEvent_FreeAndPaidCoin(
            "shop",
            "refresh_items",
            string.Empty,
            GameData.Instance.etc.shopSchematicRefreshCost,
            previousCoin);
    }
}
