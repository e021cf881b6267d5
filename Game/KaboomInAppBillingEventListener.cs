/*
 * Relays the billing plugin's product, purchase and restore events to IAP.instance while enabled.
 * The same six handlers are added in OnEnable and removed in OnDisable. When
 * IAP.instance.onlyRequest is set, a product reply is reported as an IAPProduct. Otherwise the
 * reply triggers the purchase, so buying takes two steps: request the product, then purchase it
 * when the reply arrives. A successful purchase grants one unit, and restore results only reach
 * IAP's restore hooks.
 */
using UnityEngine;

public class KaboomInAppBillingEventListener : MonoBehaviour {

	void OnEnable()
	{
		KaboomInAppBilling.productReceivedEvent += productReceivedEvent;
		KaboomInAppBilling.productFailedEvent += productFailedEvent;
		KaboomInAppBilling.purchaseSucceededEvent += purchaseSucceededEvent;
		KaboomInAppBilling.purchaseFailedEvent += purchaseFailedEvent;
		KaboomInAppBilling.restoreSucceededEvent += restoreSucceededEvent;
		KaboomInAppBilling.restoreFailedEvent += restoreFailedEvent;
	}


	void OnDisable()
	{
		KaboomInAppBilling.productReceivedEvent -= productReceivedEvent;
		KaboomInAppBilling.productFailedEvent -= productFailedEvent;
		KaboomInAppBilling.purchaseSucceededEvent -= purchaseSucceededEvent;
		KaboomInAppBilling.purchaseFailedEvent -= purchaseFailedEvent;
		KaboomInAppBilling.restoreSucceededEvent -= restoreSucceededEvent;
		KaboomInAppBilling.restoreFailedEvent -= restoreFailedEvent;
	}

	void productReceivedEvent( string productID, string title, string price )
	{
		if( IAP.instance.onlyRequest )
		{
			IAPProduct p = new IAPProduct();
			p.name = title;
			p.productID = productID;
			p.price = price;
			IAP.instance.ProductReceived( p );
		}
		else
		{
			KaboomInAppBilling.Purchase( productID );
		}
	}


	void productFailedEvent( string error )
	{
		Debug.Log( "Product request failed: " + error );
		if( !IAP.instance.onlyRequest )
			IAP.instance.Error( error );
	}


	void purchaseSucceededEvent( string productID )
	{
		IAP.instance.Purchased( productID, 1 );
	}


	void purchaseFailedEvent( string error )
	{
		IAP.instance.Error( error );
	}


	/// <summary>
	/// The restored ids are only logged. An empty array logs an empty list, and IAP is still told
	/// that the restore succeeded.
	/// </summary>
	void restoreSucceededEvent( string[] productIDs )
	{
		Debug.Log( "Restored: " + string.Join( ", ", productIDs ) );
		IAP.instance.RestoreSuccessfull();
	}


	void restoreFailedEvent( string error )
	{
		Debug.Log( "Restore failed: " + error );
		IAP.instance.RestoreFail();
	}
}
