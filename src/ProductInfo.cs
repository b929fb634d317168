/*
 * Describes one in-app purchase product: its Google Play and App Store ids, coin amounts, USD
 * price and localized display text. Serialization writes and reads only the two ids and the two
 * coin counts, stored as plain string and int. After loading, productSprite is null, priceUsd is
 * 0, and the localized strings keep their initial values "Title" and "N/A".
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Runtime.Serialization;

public class ProductInfo : ISerializable
{
    public Sprite productSprite;
    public ObscuredString googlePlayProductId, appStoreProductId;
    public ObscuredInt platinumCoinCount, bonusPlatinumCoinCount;
    public float priceUsd;
    public string localizedTitle = "Title", localizedPriceString = "N/A";

    public ProductInfo(Sprite productSprite, ObscuredString googlePlayProductId, ObscuredString appStoreProductId, ObscuredInt platinumCoinCount, ObscuredInt bonusPlatinumCoinCount, float priceUsd)
	{
        this.productSprite = productSprite;
        this.googlePlayProductId = googlePlayProductId;
        this.appStoreProductId = appStoreProductId;
        this.platinumCoinCount = platinumCoinCount;
        this.bonusPlatinumCoinCount = bonusPlatinumCoinCount;
        this.priceUsd = priceUsd;
    }

    // Load from info file.
    private ProductInfo(SerializationInfo info, StreamingContext context)
    {
        // Reads the plain value, then converts it to the obscured type.
        googlePlayProductId = (ObscuredString)(string)info.GetValue("googlePlayProductId", typeof(string));
        appStoreProductId = (ObscuredString)(string)info.GetValue("appStoreProductId", typeof(string));
        platinumCoinCount = (ObscuredInt)(int)info.GetValue("platinumCoinCount", typeof(int));
        bonusPlatinumCoinCount = (ObscuredInt)(int)info.GetValue("bonusPlatinumCoinCount", typeof(int));
    }

    // Save
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("googlePlayProductId", googlePlayProductId.ToString());
        info.AddValue("appStoreProductId", appStoreProductId.ToString());
        info.AddValue("platinumCoinCount", (int)platinumCoinCount);
        info.AddValue("bonusPlatinumCoinCount", (int)bonusPlatinumCoinCount);
    }
}
