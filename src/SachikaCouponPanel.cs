/*
 * Shows one coupon object per collected coupon, up to the array length; e.g. a count of 2 with
 * five objects activates indices 0 and 1. It clears the coupon new mark on enable, and on disable
 * refreshes the etc tab mark if the main menu manager still exists.
 */
using UnityEngine;

public class SachikaCouponPanel : MonoBehaviour {
    public GameObject[] couponeArray;

    public void OnEnable() {
        int count = Global.Instance.GetSachikaCouponCount();
        for (int index = 0; index < couponeArray.Length; index++) {
            couponeArray[index].SetActive(index < count);
        }

        NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.SachikaCoupon);
    }

    public void OnDisable() {
        if (SceneSingleton<MainMenuManager>.hasInstance) SceneSingleton<MainMenuManager>.Instance.RefreshEtcTabMark();
    }
}
