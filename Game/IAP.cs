/*
 * Acts as the single purchase facade for the game, kept in the static instance across scene loads.
 * Start chooses a store backend from Constants.version, adds that backend's manager and listener
 * components and initializes it. Those listeners call back into Enable, ProductReceived, Purchased
 * and Error. Game code starts flows with RequestProduct, BuyProduct or RestoreAllTransactions,
 * which set the onlyRequest and onlyRestore flags. It learns results through the C# events or
 * through SendMessage to a receiver registered with SetEventReceiver. Under the PREMIUM or DEMO
 * business model, Start sets up no backend, and the request, buy, restore, enable, purchased and
 * restore-result methods return without effect.
 */
using System;
using UnityEngine;

public class IAP : MonoBehaviour {

	public event OnPurchaseDelegate OnBuyProductEvent;
	public event OnPurchaseDelegate OnPurchaseSucessEvent;
	public event OnPurchaseDelegate OnPurchaseFailedEvent;
	public event OnPurchaseDelegate OnRestoreSuccessEvent;
	public event OnPurchaseDelegate OnRestoreFailEvent;

	public enum IAP_KIND
	{
		REGULAR,
		ANDROID_AMAZON,
		CARRIERS
	}

	public delegate void OnPurchaseDelegate();

	/// <summary>
	/// This is set by the first IAP whose Start runs. Listeners dereference it directly, so they
	/// need that Start to have run first.
	/// </summary>
	public static IAP instance;

	/// <summary>
	/// BuyProduct checks this flag. Start sets it for Amazon, Carriers and Samsung, Enable sets it
	/// for Google after the billing callback, and nothing sets it for iOS.
	/// </summary>
	private bool ableToBuy;
	/// <summary>
	/// The receiver is used once. Purchased and Error each send their message to it and then clear
	/// it, so SetEventReceiver must be called again before every purchase.
	/// </summary>
	public GameObject eventReceiver;
	public string purchasedEvent;
	public string errorEvent;

	public ProductReceveidEvent OnProductReceived;

	public delegate void ProductReceveidEvent(IAPProduct product);

	public String lastProduct = String.Empty;
	/// <summary>
	/// Store listeners read this flag to tell a product lookup from a purchase. RequestProduct sets
	/// it to true, and BuyProduct sets it to false.
	/// </summary>
	public bool onlyRequest;
	public bool onlyRestore;

	void Start() {
		// Any later IAP component returns here without replacing instance and is not kept across
		// scene loads.
		if (instance != null) {
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		if(Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM ||
		   Constants.businessModel == Constants.BUSINESS_MODEL.DEMO)
			return;

		// iOS sets up nothing here. Google waits for the billing-supported callback before
		// ableToBuy is set.
		switch (Constants.version) {
		case Constants.VERSION.iOS: 
			break;
		case Constants.VERSION.Google: 
			gameObject.AddComponent<GoogleIABEventListener>();
			GoogleIAB.init(PluginKeys.AndroidPublicKey);
			break;
		case Constants.VERSION.AndroidAmazon: 
			gameObject.AddComponent<AmazonIAPManager>();
			gameObject.AddComponent<AmazonIAPEventListener>();
			ableToBuy = true;
			break;
		case Constants.VERSION.Carriers:
			gameObject.AddComponent<KaboomInAppBilling>();
			gameObject.AddComponent<KaboomInAppBillingEventListener>();
			KaboomInAppBilling.Init(PluginKeys.KaboomIAB_ID, PluginKeys.KaboomIAB_SecretKey,
				KaboomInAppBilling.LANGUAGE.ENGLISH);
			ableToBuy = true;
			break;
		case Constants.VERSION.Samsung: 
			gameObject.AddComponent<IAPSamsungManager>();
			gameObject.AddComponent<IAPSamsungEventListener>();
			IAPSamsung.initIAP(PluginKeys.SamsungIAP_ID, 1, true);
			ableToBuy = true;
			break;
		}
	}

	public void RequestProduct(String productID){
		if(Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM ||
		   Constants.businessModel == Constants.BUSINESS_MODEL.DEMO)
			return;
		onlyRequest = true;
		onlyRestore = false;
		
		// Only Amazon and Carriers issue a lookup here; other versions set the flags and stop.
		if(Constants.version == Constants.VERSION.AndroidAmazon)
		{
			string[] skusOne = {productID};
			AmazonIAP.initiateItemDataRequest(skusOne);
		}else if(Constants.version == Constants.VERSION.Carriers)
		{
			KaboomInAppBilling.RequestProduct(productID);
		}
	}

	public void BuyProduct(String productID) {
		if(Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM ||
		   Constants.businessModel == Constants.BUSINESS_MODEL.DEMO)
			return;
		onlyRequest = false;
		onlyRestore = false;
		// lastProduct is recorded even when the call then stops at the debugMode or ableToBuy
		// check.
		lastProduct = productID;
		// In debug mode the purchase is reported as successful at once, before the ableToBuy
		// check. This works even when billing is unavailable.
		if (Constants.debugMode) {
			Purchased (productID, 1);
			return;
		}
		if (!ableToBuy)
			return;
		// OnBuyProductEvent fires only after the ableToBuy check passes, and before the store
		// call.
		if (OnBuyProductEvent != null)
			OnBuyProductEvent ();
		switch (Constants.version) {
		case Constants.VERSION.Google:
			// For Google only an inventory query is sent here. GoogleIABEventListener starts the
			// actual purchase when onlyRequest is false.
			GoogleIAB.queryInventory(new string[] { productID });
			break;
		case Constants.VERSION.AndroidAmazon:
			string[] skusOne = {productID};
			AmazonIAP.initiateItemDataRequest(skusOne);
			break;
		case Constants.VERSION.Carriers:
			KaboomInAppBilling.Purchase(productID);
			break;
		case Constants.VERSION.Samsung:
			IAPSamsung.purchaseProduct(productID);
			break;
		}
	}

	public void RestoreAllTransactions() {
		if(Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM ||
		   Constants.businessModel == Constants.BUSINESS_MODEL.DEMO)
			return;
		onlyRestore = true;
		// Only the Carriers version sends a restore request; other versions only set the flag.
		switch (Constants.version) {
		case Constants.VERSION.Carriers:
			KaboomInAppBilling.RestoreAll ();
			break;
		}
	}

	public void Enable(bool enable) {
		if(Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM ||
		   Constants.businessModel == Constants.BUSINESS_MODEL.DEMO)
			return;
		ableToBuy = enable;
	}

	public void ValidationSuccess() {

	}

	public void RequestReceived(String productString) {
		
	}

	/// <summary>
	/// For example, after SetEventReceiver(menu, "OnBought", "OnFail"), a successful purchase sends
	/// "OnBought" to menu and clears the receiver. OnPurchaseSucessEvent subscribers are still
	/// invoked afterwards.
	/// </summary>
	public void Purchased(String productID, int quantity) {
		if(Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM ||
		   Constants.businessModel == Constants.BUSINESS_MODEL.DEMO)
			return;
		if (eventReceiver != null) {
			eventReceiver.SendMessage(purchasedEvent, SendMessageOptions.DontRequireReceiver);
			eventReceiver = null;
		}
		if (OnPurchaseSucessEvent != null)
			OnPurchaseSucessEvent ();
	}

	public void RestoreSuccessfull() {
		if(Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM ||
		   Constants.businessModel == Constants.BUSINESS_MODEL.DEMO)
			return;
		if (OnRestoreSuccessEvent != null)
			OnRestoreSuccessEvent ();
	}

	public void RestoreFail() {
		if(Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM ||
		   Constants.businessModel == Constants.BUSINESS_MODEL.DEMO)
			return;
		if (OnRestoreFailEvent != null)
			OnRestoreFailEvent ();
		onlyRestore = false;
	}

	/// <summary>
	/// Unlike Purchased, this runs under every business model.
	/// </summary>
	public void Error(String error) {
		if (eventReceiver != null) {
			eventReceiver.SendMessage(errorEvent, SendMessageOptions.DontRequireReceiver);
			eventReceiver = null;
		}
		if (OnPurchaseFailedEvent != null)
			OnPurchaseFailedEvent ();
	}

	public void SetEventReceiver(GameObject receiver, String purchasedEvent, String errorEvent) {
		eventReceiver = receiver;
		this.purchasedEvent = purchasedEvent;
		this.errorEvent = errorEvent;
	}

	/// <summary>
	/// Delivers product-lookup results; with no subscriber the product is dropped.
	/// </summary>
	public void ProductReceived(IAPProduct product) {
		if (OnProductReceived != null)
			OnProductReceived (product);
	}

}
