/*
 * Shows the coupon count out of 7 and fills both gauges to that share. The coupon image is picked
 * from the sprite array by the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class SachikaCouponPopup : BasePopup
{
    public Sprite[] couponSpriteArray;

    public Text couponeCountText;
    public Text couponMaxCountText;

    public Image couponImage;
    public GageScaleController gageFiller;
    public GageScaleController gageLight;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
    {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        int currentSachikaCouponCount = Global.Instance.GetSachikaCouponCount();
        couponeCountText.text = currentSachikaCouponCount.ToString();
        couponMaxCountText.text = 7.ToString();

        // 3 coupons give 3 / 7 ≈ 0.43, and 7 or more cap at 1.
        float couponRate = currentSachikaCouponCount / 7.0f;
        couponRate = Mathf.Min(1.0f, couponRate);

        gageFiller.Reset();
        gageLight.Reset();

        gageFiller.SetValue(couponRate, true);
        gageLight.SetValue(couponRate, true);

        // couponSpriteArray needs an entry for every reachable count, index 0 included.
        couponImage.sprite = couponSpriteArray[Global.Instance.GetSachikaCouponCount()];
    }
}
