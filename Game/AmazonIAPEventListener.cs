/*
 * Relays the store plugin's item and purchase events to IAP.instance while the component is
 * enabled. Handlers are added in OnEnable and removed in OnDisable, so a disabled or destroyed
 * listener is no longer called. An item-data reply either reports products, when
 * IAP.instance.onlyRequest is set, or starts a purchase of each available SKU. A success grants
 * one unit, and a failure passes its reason to IAP.Error.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmazonIAPEventListener : MonoBehaviour {

	void OnEnable()
	{
		AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;
		AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
		AmazonIAPManager.purchaseFailedEvent += purchaseFailedEvent;
	}


	void OnDisable()
	{
		AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
		AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
		AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEvent;
	}

	void itemDataRequestFinishedEvent( List<string> unavailableSkus, List<AmazonItem> availableItems )
	{
		foreach( var sku in unavailableSkus )
		{
			Debug.Log( "Item unavailable: " + sku );
			// A price request just goes without a price; a purchase fails.
			if( !IAP.instance.onlyRequest )
				IAP.instance.Error( "unavailable: " + sku );
		}
		foreach( var item in availableItems )
		{
			if( IAP.instance.onlyRequest )
			{
				IAPProduct p = new IAPProduct();
				p.name = item.title;
				p.productID = item.sku;
				p.price = item.price;
				IAP.instance.ProductReceived( p );
			}
			else
			{
				// Each available SKU in the reply starts its own purchase request, so a reply
				// listing two items asks for two purchases.
				AmazonIAP.initiatePurchaseRequest( item.sku );
			}
		}
	}


	void purchaseSuccessfulEvent( string sku )
	{
		IAP.instance.Purchased( sku, 1 );
	}


	void purchaseFailedEvent( string reason )
	{
		IAP.instance.Error( reason );
	}
}
