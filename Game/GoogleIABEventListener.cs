/*
 * Relays Google Play billing callbacks into the IAP singleton. OnEnable attaches handlers to the
 * static GoogleIABManager events, and OnDisable removes them. A purchase starts with
 * IAP.BuyProduct querying inventory for one product ID. The inventory handler consumes items
 * already owned, then either reports each SKU's details or starts a purchase for it, depending on
 * IAP.instance.onlyRequest. In this file a purchase is reported as bought only after its consume
 * succeeds, and failures from query, purchase or consume all go to IAP.Error.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class GoogleIABEventListener : MonoBehaviour {

	/// <summary>
	/// IAP.Start adds this component for the Google version, so the handlers are attached as soon
	/// as it is added.
	/// </summary>
	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	/// <summary>
	/// The events are static and hold delegates to this instance, so removing the same handlers
	/// here stops callbacks to a disabled or destroyed listener.
	/// </summary>
	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	void billingSupportedEvent()
	{
		// For the Google version this is how ableToBuy becomes true, because IAP.Start leaves it
		// false for Google, and IAP.BuyProduct does nothing until it is set.
		IAP.instance.Enable (true);
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		Debug.Log("billingNotSupportedEvent: " + error);
		IAP.instance.Enable (false);
	}
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( "ITEMS PURCHASED!" );
		Prime31.Utils.logObject( purchases );
		
		Debug.Log( "SKUs!" );
		Prime31.Utils.logObject( skus );
		
		// Anything still in the Purchased state is consumed first, so an earlier unconsumed
		// purchase is also reported through consumePurchaseSucceededEvent.
		foreach( var purchase in purchases )
		{
			if( purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased )
				GoogleIAB.consumeProduct(purchase.productId);
		}
		// IAP.RequestProduct sets onlyRequest to true and IAP.BuyProduct sets it to false. When it
		// is true, each SKU becomes an IAPProduct for IAP.ProductReceived; when it is false, every
		// returned SKU starts a purchase.
		foreach( var sku in skus )
		{
			if(IAP.instance.onlyRequest)
			{
				IAPProduct p = new IAPProduct();
				p.name = sku.title;
				p.productID = sku.productId;
				p.price = sku.price;
				IAP.instance.ProductReceived(p);
			}
			else
			{
				GoogleIAB.purchaseProduct(sku.productId);
			}
		}
	}
	
	
	void queryInventoryFailedEvent( string error )
	{
		IAP.instance.Error (error);
	}
	
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		// Only logs; the purchase goes on in purchaseSucceededEvent.
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}
	
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// The product is consumed at once, and the game learns of the purchase only when
		// consumePurchaseSucceededEvent fires.
		GoogleIAB.consumeProduct( purchase.productId );
	}
	
	
	void purchaseFailedEvent( string error )
	{
		IAP.instance.Error (error);
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		// The quantity is always 1, whatever the purchase holds.
		IAP.instance.Purchased ( purchase.productId, 1);
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		IAP.instance.Error (error);
	}
}
