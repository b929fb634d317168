using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class UnityInAppPurchasing : MonoBehaviour, IStoreListener
{
	private const int k_RetryConnectMax = 1;

	public delegate void PurchaseSuccessEvent();
	private PurchaseSuccessEvent m_PurchaseSuccessCallback;
	private BasePopup.OnConfirmCallbackEvent m_purchaseSuccessPopupCloseCallback;
	private const string k_ReceiptValidationServerUrl = "https://receipt-validation.example/charge/confirm";

	// Cash Product Information ///////////////////////////////////////////////////////////////////
	//
	private const int k_ProductID_IAP10Ultimate_PlatinumCoin = 70;
	private const int k_ProductID_IAP5Starter_PlatinumCoin = 30;
	private const int k_ProductID_IAP2Cobra_PlatinumCoin = 20;
	public const int k_ProductID_IAPUnlimitedFuel_PlatinumCoin = 5;
	private const int k_ProductID_IAP1_PlatinumCoin = 3;
	private const int k_ProductID_IAP5_PlatinumCoin = 15;
	private const int k_ProductID_IAP10_PlatinumCoin = 30;
	private const int k_ProductID_IAP20_PlatinumCoin = 60;
	private const int k_ProductID_IAP50_PlatinumCoin = 150;
	private const int k_ProductID_IAP100_PlatinumCoin = 300;

	private const int k_ProductID_IAP10Ultimate_BonusPlatinumCoin = 0;
	private const int k_ProductID_IAP5Starter_BonusPlatinumCoin = 0;
	private const int k_ProductID_IAP2Cobra_BonusPlatinumCoin = 0;
	private const int k_ProductID_IAP1_BonusPlatinumCoin = 0;
	private const int k_ProductID_IAP5_BonusPlatinumCoin = 2;
	private const int k_ProductID_IAP10_BonusPlatinumCoin = 5;
	private const int k_ProductID_IAP20_BonusPlatinumCoin = 12;
	private const int k_ProductID_IAP50_BonusPlatinumCoin = 60;
	private const int k_ProductID_IAP100_BonusPlatinumCoin = 280;

	public const int k_ProductID_IAP10Ultimate_BonusGold = 10000;

	private const float k_ProductID_IAP10Ultimate_PriceUsd = 9.99f;
	private const float k_ProductID_IAP5Starter_PriceUsd = 4.99f;
	private const float k_ProductID_IAP2Cobra_PriceUsd = 1.99f;
	private const float k_ProductID_IAPUnlimitedFuel_PriceUsd = 1.99f;
	private const float k_ProductID_IAP1_PriceUsd = 0.99f;
	private const float k_ProductID_IAP5_PriceUsd = 4.99f;
	private const float k_ProductID_IAP10_PriceUsd = 9.99f;
	private const float k_ProductID_IAP20_PriceUsd = 19.99f;
	private const float k_ProductID_IAP50_PriceUsd = 49.99f;
	private const float k_ProductID_IAP100_PriceUsd = 99.99f;

	public const string k_UnityProductID_IAP10Ultimate = "IAP10Ultimate";
	public const string k_UnityProductID_IAP5Starter = "IAP5Starter";
	public const string k_UnityProductID_IAP2Cobra = "IAP2Cobra";
	public const string k_UnityProductID_IAPUnlimitedFuel = "IAPUnlimitedFuel";
	private const string k_UnityProductID_IAP1 = "IAP1";
	public const string k_UnityProductID_IAP5 = "IAP5";
	private const string k_UnityProductID_IAP10 = "IAP10";
	private const string k_UnityProductID_IAP20 = "IAP20";
	private const string k_UnityProductID_IAP50 = "IAP50";
	private const string k_UnityProductID_IAP100 = "IAP100";

	private const string k_GooglePlayProductID_IAP10Ultimate = "com.belsalin.evilfactory.iap_ultimatepack";
	private const string k_GooglePlayProductID_IAP5Starter = "com.belsalin.evilfactory.iap_starterpack";
	private const string k_GooglePlayProductID_IAP2Cobra = "com.belsalin.evilfactory.iap_cobrapack";
	private const string k_GooglePlayProductID_IAPUnlimitedFuel = "com.belsalin.evilfactory.iap_unlimitedfuel";
	private const string k_GooglePlayProductID_IAP1 = "com.belsalin.evilfactory.iap1";
	private const string k_GooglePlayProductID_IAP5 = "com.belsalin.evilfactory.iap5";
	private const string k_GooglePlayProductID_IAP10 = "com.belsalin.evilfactory.iap10";
	private const string k_GooglePlayProductID_IAP20 = "com.belsalin.evilfactory.iap20";
	private const string k_GooglePlayProductID_IAP50 = "com.belsalin.evilfactory.iap50";
	private const string k_GooglePlayProductID_IAP100 = "com.belsalin.evilfactory.iap100";

	private const string k_AppStoreProductID_IAP10Ultimate = "com.belsalin.evilfactory.iap_ultimatepack";
	private const string k_AppStoreProductID_IAP5Starter = "com.belsalin.evilfactory.iap_starterpack";
	private const string k_AppStoreProductID_IAP2Cobra = "com.belsalin.evilfactory.iap_cobrapack";
	private const string k_AppStoreProductID_IAPUnlimitedFuel = "com.belsalin.evilfactory.iap_unlimitedfuel";
	private const string k_AppStoreProductID_IAP1 = "com.belsalin.evilfactory.iap1";
	private const string k_AppStoreProductID_IAP5 = "com.belsalin.evilfactory.iap5";
	private const string k_AppStoreProductID_IAP10 = "com.belsalin.evilfactory.iap10";
	private const string k_AppStoreProductID_IAP20 = "com.belsalin.evilfactory.iap20";
	private const string k_AppStoreProductID_IAP50 = "com.belsalin.evilfactory.iap50";
	private const string k_AppStoreProductID_IAP100 = "com.belsalin.evilfactory.iap100";
	//
	// End

	// Buying
	private ObscuredString m_UnityProductId;
	private ObscuredString m_SendServerProductId;
	private ObscuredString m_SendServerStoreId;
	private ObscuredString m_SendServerPayload;
	private ObscuredString m_SendServerPayloadJson;
	private ObscuredString m_SendServerPayloadSignature;
	private ObscuredString m_SendServerTransactionId;

	private ObscuredString m_SendServerCurrencyCode;
	private ObscuredString m_SendServerLocalizedPrice;

	private IStoreController m_Controller;
	private IAppleExtensions m_AppleExtensions;

	private bool m_PurchaseInProgress;

	private CrossPlatformValidator m_Validator;
	private NativeValidator m_NativeValidator;

	private bool m_IsInitialized;

	private Dictionary<string, ProductInfo> m_Products;

	private int m_RetryConnectCount;

	private bool IsInitialized()
	{
		return m_Controller != null && m_AppleExtensions != null;
	}

	public void Init()
	{
		if (m_IsInitialized)
		{
			return;
		}
		else
			m_IsInitialized = true;

		if (IsInitialized())
		{
			return;
		}

		var prodIdIconArrays = GlobalUi.Instance.cashProductIconArray;
		var siconIndex = 0;

		m_Products = new Dictionary<string, ProductInfo>();
		m_Products.Add(k_UnityProductID_IAP10Ultimate, new ProductInfo(prodIdIconArrays[siconIndex++], k_GooglePlayProductID_IAP10Ultimate, k_AppStoreProductID_IAP10Ultimate, k_ProductID_IAP10Ultimate_PlatinumCoin, k_ProductID_IAP10Ultimate_BonusPlatinumCoin, k_ProductID_IAP10Ultimate_PriceUsd));
		m_Products.Add(k_UnityProductID_IAP5Starter, new ProductInfo(prodIdIconArrays[siconIndex++], k_GooglePlayProductID_IAP5Starter, k_AppStoreProductID_IAP5Starter, k_ProductID_IAP5Starter_PlatinumCoin, k_ProductID_IAP5Starter_BonusPlatinumCoin, k_ProductID_IAP5Starter_PriceUsd));
		m_Products.Add(k_UnityProductID_IAP2Cobra, new ProductInfo(prodIdIconArrays[siconIndex++], k_GooglePlayProductID_IAP2Cobra, k_AppStoreProductID_IAP2Cobra, k_ProductID_IAP2Cobra_PlatinumCoin, k_ProductID_IAP2Cobra_BonusPlatinumCoin, k_ProductID_IAP2Cobra_PriceUsd));
		m_Products.Add(k_UnityProductID_IAPUnlimitedFuel, new ProductInfo(prodIdIconArrays[siconIndex++], k_GooglePlayProductID_IAPUnlimitedFuel, k_AppStoreProductID_IAPUnlimitedFuel, k_ProductID_IAPUnlimitedFuel_PlatinumCoin, 0, k_ProductID_IAPUnlimitedFuel_PriceUsd));
		m_Products.Add(k_UnityProductID_IAP1, new ProductInfo(prodIdIconArrays[siconIndex++], k_GooglePlayProductID_IAP1, k_AppStoreProductID_IAP1, k_ProductID_IAP1_PlatinumCoin, k_ProductID_IAP1_BonusPlatinumCoin, k_ProductID_IAP1_PriceUsd));
		m_Products.Add(k_UnityProductID_IAP5, new ProductInfo(prodIdIconArrays[siconIndex++], k_GooglePlayProductID_IAP5, k_AppStoreProductID_IAP5, k_ProductID_IAP5_PlatinumCoin, k_ProductID_IAP5_BonusPlatinumCoin, k_ProductID_IAP5_PriceUsd));
		m_Products.Add(k_UnityProductID_IAP10, new ProductInfo(prodIdIconArrays[siconIndex++], k_GooglePlayProductID_IAP10, k_AppStoreProductID_IAP10, k_ProductID_IAP10_PlatinumCoin, k_ProductID_IAP10_BonusPlatinumCoin, k_ProductID_IAP10_PriceUsd));
		m_Products.Add(k_UnityProductID_IAP20, new ProductInfo(prodIdIconArrays[siconIndex++], k_GooglePlayProductID_IAP20, k_AppStoreProductID_IAP20, k_ProductID_IAP20_PlatinumCoin, k_ProductID_IAP20_BonusPlatinumCoin, k_ProductID_IAP20_PriceUsd));

		if (prodIdIconArrays.Length != m_Products.Count)
			Debug.LogError("CashProduction Icon Count: " + prodIdIconArrays.Length + ", CashProduct Count" + m_Products.Count);
		// Create a builder, first passing in a suite of Unity provided stores.
		StandardPurchasingModule module = StandardPurchasingModule.Instance();
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
		var enumerator = m_Products.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var kvp = enumerator.Current;

			builder.AddProduct(kvp.Key, ProductType.Consumable, new IDs
			{
				{ kvp.Value.googlePlayProductId, GooglePlay.Name },
				{ kvp.Value.appStoreProductId, AppleAppStore.Name }
			});
		}
		m_Validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		m_NativeValidator = new NativeValidator(GooglePlayTangle.Data());
		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	public Dictionary<string, ProductInfo> GetProducts()
	{
		return m_Products;
	}

	public ProductInfo GetProduct(string unityProductId)
	{
		if (!m_Products.ContainsKey(unityProductId))
		{
			Debug.LogError("ProductId is not exist : " + unityProductId);
			return null;
		}
		return m_Products[unityProductId];
	}

	// Called when Unity IAP is ready to make purchases.
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;
		
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

		var enumerator = m_Products.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var kvp = enumerator.Current;
			Product theProduct = m_Controller.products.WithID(kvp.Key);
			m_Products[kvp.Key].localizedTitle = theProduct.metadata.localizedTitle;
			m_Products[kvp.Key].localizedPriceString = theProduct.metadata.localizedPriceString;
		}
	}

	void OnDeferred(Product item)
	{
		Debug.Log("[IAP] Purchase deferred: " + item.definition.id);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("[IAP] Billing failed to initialize! : " + error);
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				Debug.Log("[IAP] Is your App correctly uploaded on the relevant publisher console?");
				// Notifying the user via UI
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_InitBillingSystemFail"] + "\nFailure reason: App Not Known", true);
				break;

			case InitializationFailureReason.PurchasingUnavailable:
				Debug.Log("[IAP] Billing disabled!");
				// Notifying the user via UI
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_PurchasingUnavailable"], true);
				break;

			case InitializationFailureReason.NoProductsAvailable:
				Debug.Log("[IAP] No products available for purchase!");
				// Notifying the user via UI
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_InitBillingSystemFail"] + "\nFailure reason: No Products Available", true);
				break;
		}
	}

	private void BuyProductID(ObscuredString unityProductId)
	{
		if (m_PurchaseInProgress)
			return;

		if (IsInitialized())
		{
			Product product = m_Controller.products.WithID(unityProductId);
			if (product != null && product.availableToPurchase)
			{
				m_PurchaseInProgress = true;
				GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Loading"], 0);
				m_Controller.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("[IAP] BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				// Notifying the user via UI
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_PurchasingFail"], true);
			}
		}

		else
		{
			Debug.Log("[IAP] BuyProductID FAIL. Not initialized.");
			// Notifying the user via UI
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_PurchasingFail"], true, Init);
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		var product = args.purchasedProduct;

		m_PurchaseInProgress = false;
		GlobalUi.Instance.globalPopup.CloseLoadingPopup();
		m_RetryConnectCount = 0;

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Local validation is available for GooglePlay and Apple stores
			try
			{
				m_Validator.Validate(product.receipt);
			}
			catch (IAPSecurityException)
			{
				Debug.Log("[IAP] Invalid receipt, not unlocking content.");
				Global.Instance.BillingHackDetected();
				return PurchaseProcessingResult.Complete;
			}
		}
		
		try
		{
			m_NativeValidator.Verify(product.receipt);
		}
		catch (NativeValidatorException e)
		{
			Debug.Log("NativeValidatorException " + e.Message);
			Global.Instance.BillingHackDetected();
			return PurchaseProcessingResult.Complete;
		}

		ObscuredString sstoreId = string.Empty;
		ObscuredString spayload = string.Empty;
		ObscuredString sjson = string.Empty;
		ObscuredString ssignature = string.Empty;
		bool isParseError = false;
		if (!string.IsNullOrEmpty(product.receipt))
		{
			
			var receiptJson = new Dictionary<string, string>();
			var payloadJson = new Dictionary<string, string>();
			receiptJson = JsonConvert.DeserializeObject<Dictionary<string, string>>(product.receipt);
			if (receiptJson.ContainsKey("Store") && receiptJson.ContainsKey("Payload"))
			{
				sstoreId = receiptJson["Store"];
				spayload = receiptJson["Payload"];
				if (Application.platform == RuntimePlatform.Android)
				{
					payloadJson = JsonConvert.DeserializeObject<Dictionary<string, string>>(spayload);
					if (payloadJson.ContainsKey("json") && payloadJson.ContainsKey("signature"))
					{
						sjson = payloadJson["json"];
						ssignature = payloadJson["signature"];
					}
				}
			}
			else
			{
				isParseError = true;
			}
		}
		else
		{
			isParseError = true;
		}
		
		if (isParseError)
		{
			Debug.Log("[IAP] Invalid receipt.");
			Global.Instance.BillingHackDetected();
			return PurchaseProcessingResult.Complete;
		}
		// Check if transaction is reused
		if (Global.Instance.ContainReceiptTransaction(product.transactionID))
		{
			Debug.Log("[IAP] Some joker tried to reuse a consumable receipt, not unlocking content.");
			Global.Instance.BillingHackDetected();
			return PurchaseProcessingResult.Complete;
		}

		m_SendServerProductId = product.definition.id;
		m_SendServerStoreId = sstoreId;
		m_SendServerPayload = spayload;
		m_SendServerPayloadJson = sjson;
		m_SendServerPayloadSignature = ssignature;
		m_SendServerTransactionId = product.transactionID;

		m_SendServerCurrencyCode = product.metadata.isoCurrencyCode;
		m_SendServerLocalizedPrice = product.metadata.localizedPrice.ToString();

		ConnectServer();

		return PurchaseProcessingResult.Pending;
	}

	private void ConnectServer()
	{
		StartCoroutine(ValidateReceiptServer(m_SendServerProductId, m_SendServerStoreId, m_SendServerPayload, m_SendServerTransactionId, m_SendServerCurrencyCode, m_SendServerLocalizedPrice));
	}

	public IEnumerator ValidateReceiptServer(ObscuredString unityProductId, ObscuredString storeId, ObscuredString payload, ObscuredString transactionId, ObscuredString currencyCode, ObscuredString localizedPrice)
	{
		var altPlayerId = Global.Instance.userId.Equals(SystemInfo.deviceUniqueIdentifier) ? SystemInfo.deviceUniqueIdentifier : Global.Instance.userId;

		var requestData = new Dictionary<string, string>();
		requestData.Add("player_id", SystemInfo.deviceUniqueIdentifier);
		requestData.Add("alt_player_id", altPlayerId);
		requestData.Add("client_version", Utils.GetVersionInfoString(true));
		requestData.Add("device_id", SystemInfo.deviceUniqueIdentifier);
		requestData.Add("device_model", SystemInfo.deviceModel);
		requestData.Add("store_id", storeId);
		requestData.Add("currency_code", currencyCode);
		requestData.Add("localized_price", localizedPrice);
		requestData.Add("transaction_id", transactionId);
		requestData.Add("receipt", payload);
		GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Loading"], 0);
		string requestJson = JsonConvert.SerializeObject(requestData);
		string requestEncrypted = Utils.AES128Encrypt(requestJson);
		string url = k_ReceiptValidationServerUrl;
		WWWForm form = new WWWForm();
		form.AddField("packet", requestEncrypted);
		var headers = form.headers;
		byte[] rawData = form.data;
		headers.Add("app", "evilfactory");
		WWW www = new WWW(url, rawData, headers);

		yield return www;

		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("Server error. Error messages: " + www.text);
			}
			if (!string.IsNullOrEmpty(www.text))
			{
				var responseJsonError = new Dictionary<string, Dictionary<string, string>>();
				var errorData = new Dictionary<string, string>();
				int code = 0;
				responseJsonError = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(www.text);
				if (responseJsonError.ContainsKey("error"))
				{
					errorData = responseJsonError["error"];
					if (errorData.ContainsKey("status"))
					{
						int.TryParse(errorData["status"], out code);
						if (code == 400)
						{
							GlobalUi.Instance.globalPopup.CloseLoadingPopup();
							Debug.Log("Validate fail! code: 400");
							UnityAnalytics.Instance.CustomEvent("Hacker_Billing");
							ConfirmPendingPurchase(unityProductId, false);
							yield break;
						}
					}
				}
			}
			RetryConnectServer();
			yield break;
		}
		else
		{
			string responseJson = www.text;
			bool isParsingError = false;
			var responseData = new Dictionary<string, string>();
			responseData = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseJson);
			if (responseData.ContainsKey("packet"))
			{
				string decryptedJsonData = Utils.AES128Decrypt(responseData["packet"]);
				var decryptedData = new Dictionary<string, string>();
				decryptedData = JsonConvert.DeserializeObject<Dictionary<string, string>>(decryptedJsonData);

				if (decryptedData.ContainsKey("transaction_id"))
				{
					string responseTransactionId = decryptedData["transaction_id"];
					
					if (!transactionId.Equals((ObscuredString)responseTransactionId))
					{
						Debug.Log("TransactionId error!");
						GlobalUi.Instance.globalPopup.CloseLoadingPopup();
						UnityAnalytics.Instance.CustomEvent("Hacker_Billing");
						ConfirmPendingPurchase(unityProductId, false);
						yield break;
					}
				}
				else
				{
					isParsingError = true;
				}
			}
			else
			{
				isParsingError = true;
			}

			if (isParsingError)
			{
				Debug.Log("Data parsing error!");
				RetryConnectServer();
				yield break;
			}
			GlobalUi.Instance.globalPopup.CloseLoadingPopup();
			ConfirmPendingPurchase(unityProductId, true);
		}
	}

	private void RetryConnectServer()
	{
		m_RetryConnectCount++;
		if (m_RetryConnectCount <= k_RetryConnectMax)
		{
			ConnectServer();
		}
		else
		{
			GlobalUi.Instance.globalPopup.CloseLoadingPopup();
			m_RetryConnectCount = 0;
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_ReceiptServerConnectError"], false, ConnectServer, null);
		}
	}

	private void ConfirmPendingPurchase(ObscuredString unityProductId, bool isSuccess)
	{
		if (!IsInitialized())
		{
			Debug.Log("[IAP] IAP are not initialized.");
			return;
		}
		Product product = m_Controller.products.WithID(unityProductId);
		if (product != null)
		{
			if (m_Products.ContainsKey(product.definition.id))
			{
				if (isSuccess)
				{
					Global.Instance.AddReceiptTransaction(product.transactionID);
					Global.Instance.SaveReceiptTransactionList();

					ReceiveProduct(product.definition.id);

					GlobalUi.Instance.spectrum.PurchaseEvent(product.transactionID, product.definition.id);
					//
					ObscuredInt blueCoinAmount = m_Products[product.definition.id].platinumCoinCount + m_Products[product.definition.id].bonusPlatinumCoinCount;
					if (blueCoinAmount > 0)
					{
						GlobalUi.Instance.spectrum.EconomySourceEvent("shop", "in_app_purchase", product.definition.id, "blue_coin_paid", blueCoinAmount, Global.Instance.cashCoin);
					}
					//
					GlobalUi.Instance.adjustSdk.TrackRevenueEvent((double)product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
					if (Application.platform == RuntimePlatform.Android)
					{
#if UNITY_ANDROID
						string json = null;
						string signature = null;
						if (!string.IsNullOrEmpty(m_SendServerPayloadJson))
						{
							json = m_SendServerPayloadJson;
						}
						if (!string.IsNullOrEmpty(m_SendServerPayloadSignature))
						{
							signature = m_SendServerPayloadSignature;
						}
						UnityAnalytics.Instance.Transaction(product.definition.id, product.metadata.localizedPrice, product.metadata.isoCurrencyCode, json, signature);
#endif
					}
					else if (Application.platform == RuntimePlatform.IPhonePlayer)
					{
						UnityAnalytics.Instance.Transaction(product.definition.id, product.metadata.localizedPrice, product.metadata.isoCurrencyCode, m_SendServerPayload, null);
					}
				}

				m_Controller.ConfirmPendingPurchase(product);
			}
			else
			{
				Debug.Log(string.Format("[IAP] ProcessPurchase: FAIL. Unrecognized product: '{0}'", product.definition.id));
				// Notifying the user via UI
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_PurchasingFail"] + "\nUnrecognized product:" + product.definition.id, true);
			}
		}
		else
		{
			Debug.Log("[IAP] product with " + unityProductId + " is null.");
			// Notifying the user via UI
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_PurchasingFail"] + "\nProduct: null", true);
		}
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason failureReason)
	{
		Debug.Log("[IAP] Purchase failed: " + item.definition.id);
		Debug.Log("[IAP] " + failureReason);
		m_PurchaseInProgress = false;
		GlobalUi.Instance.globalPopup.CloseLoadingPopup();
		if (failureReason != PurchaseFailureReason.UserCancelled)
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_PurchasingFail"] + "\nFailure reason: " + failureReason.ToString(), true);
	}

	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("[IAP] RestorePurchases FAIL. Not initialized.");
			// Notifying the user via UI
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_InitBillingSystemFail"] + "\nFailure reason: Not initialized.", true, Init);
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("[IAP] RestorePurchases started ...");
			m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
		}
		else
		{
			Debug.Log("[IAP] RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	private void OnTransactionsRestored(bool success)
	{
		Debug.Log("[IAP] Transactions restored. result : " + success);
		m_PurchaseInProgress = false;
		GlobalUi.Instance.globalPopup.CloseLoadingPopup();
	}

	public void PurchaseProduct(ObscuredString unityProductId, PurchaseSuccessEvent purchaseSuccessCallback, BasePopup.OnConfirmCallbackEvent purchaseSuccessPopupCloseCallback = null)
    {
		m_UnityProductId = unityProductId;
		m_PurchaseSuccessCallback = purchaseSuccessCallback;
		m_purchaseSuccessPopupCloseCallback = purchaseSuccessPopupCloseCallback;

		var countryCode = Utils.GetCountryCode();
		switch (countryCode)
		{
			case "JP":
				if (Global.Instance.checkUnderAge)
				{
					ShowPurchaseProductPopup();
				}
				else
				{
					ShowCheckAgePopupPanel();
				}
				break;
			case "DE":
			case "KR":
				ShowConfirmPurchasePopup();
				break;
			default:
				BuyProduct();
				break;
		}
	}

	private void ShowCheckAgePopupPanel()
	{
		GlobalUi.Instance.globalPopup.ShowCheckAgePopupPanel(ShowConfirmAgePopup);
	}

	private void ShowConfirmAgePopup()
	{
		GlobalUi.Instance.globalPopup.ShowConfirmAgePopupPanel(CheckAgeAndShowRelatedPopup, ShowCheckAgePopupPanel);
	}

	private void CheckAgeAndShowRelatedPopup()
	{
		if (Global.Instance.buyerAge >= k_ProductID_IAP2Cobra_PlatinumCoin)
		{
			Global.Instance.checkUnderAge = true;
			Global.Instance.SaveResources();
			ShowPurchaseProductPopup();
		}
		else
		{
			ShowParentAgreePopup();
		}
	}

	private void ShowParentAgreePopup()
	{
		GlobalUi.Instance.globalPopup.ShowParentAgreePopupPanel(m_UnityProductId, ShowPurchaseProductPopup, ShowCheckAgePopupPanel);
	}

	private void ShowPurchaseProductPopup()
	{
		GlobalUi.Instance.globalPopup.ShowPurchaseProductPopupPanel(m_UnityProductId, ShowConfirmPurchasePopup);
	}

	private void ShowConfirmPurchasePopup()
	{
		GlobalUi.Instance.globalPopup.ShowConfirmPurchasePopupPanel(m_UnityProductId, BuyProduct);
	}

	private void BuyProduct()
	{
		BuyProductID(m_UnityProductId);
	}
	
	private void ReceiveProduct(ObscuredString unityProductId)
	{
		ObscuredInt iapPlatinumCoin = m_Products[unityProductId].platinumCoinCount + m_Products[unityProductId].bonusPlatinumCoinCount;
		// Add resources.
		if (iapPlatinumCoin > 0)
		{
			Global.Instance.IncreaseCashCoin(iapPlatinumCoin);
		}

		switch ((string)unityProductId)
		{
			case k_UnityProductID_IAP10Ultimate:
				Global.Instance.IncreaseTotalGold(k_ProductID_IAP10Ultimate_BonusGold);
				Global.Instance.ReceiveSpecialPackHelmet("PaperBag");
				break;
			case k_UnityProductID_IAP5Starter:
				Global.Instance.ReceiveSpecialPackHelmet("Rookie");
				break;
			case k_UnityProductID_IAP2Cobra:
				Global.Instance.ReceiveSpecialPackHelmet("WhiteTiger");
				break;
			case k_UnityProductID_IAPUnlimitedFuel:
				Global.Instance.SetUnlimitedFuel();
				break;
		}
		Global.Instance.SaveResources();
		// 結帳所有商品後，強制上傳雲端
		if (Application.platform == RuntimePlatform.Android)
		{
			NativeManager.Instance.CallAfterGameServiceConnected(NativeManager.Instance.SaveDataToCloud_Auto);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			NativeManager.Instance.SaveDataToCloud_Auto();
		}

		if (m_PurchaseSuccessCallback != null)
			m_PurchaseSuccessCallback();
		GlobalUi.Instance.globalPopup.ShowPlatinumCoinPopupPanel(unityProductId, m_purchaseSuccessPopupCloseCallback);
		m_purchaseSuccessPopupCloseCallback = null;
	}
}
