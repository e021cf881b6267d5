/*
 * Relays Samsung IAP callbacks to the IAP singleton, attaching handlers on enable and removing
 * them on disable. Item-info and purchased-item-info results are only logged by product ID. A
 * successful purchase is reported to IAP.Purchased with quantity 1, and each failure goes to
 * IAP.Error with a prefix naming the callback. IAP.Start adds this component for the Samsung
 * version.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IAPSamsungEventListener : MonoBehaviour {

	void OnEnable()
	{
		IAPSamsungManager.retrieveItemInfoSuccessEvent += retrieveItemInfoSuccessEvent;
		IAPSamsungManager.retrieveItemInfoFailureEvent += retrieveItemInfoFailureEvent;
		
		IAPSamsungManager.retrievePurchasedItemInfoSuccessEvent += retrievePurchasedItemInfoSuccessEvent;
		IAPSamsungManager.retrievePurchasedItemInfoFailureEvent += retrievePurchasedItemInfoFailureEvent;

		IAPSamsungManager.purchasedItemSuccessEvent += purchasedItemSuccessEvent;
		IAPSamsungManager.purchasedItemFailureEvent += purchasedItemFailureEvent;
	}


	void OnDisable()
	{

		// The manager's events are static, so removing the handlers keeps a disabled or destroyed
		// listener from being called.
		IAPSamsungManager.retrieveItemInfoSuccessEvent -= retrieveItemInfoSuccessEvent;
		IAPSamsungManager.retrieveItemInfoFailureEvent -= retrieveItemInfoFailureEvent;
		
		IAPSamsungManager.retrievePurchasedItemInfoSuccessEvent -= retrievePurchasedItemInfoSuccessEvent;
		IAPSamsungManager.retrievePurchasedItemInfoFailureEvent -= retrievePurchasedItemInfoFailureEvent;
		
		
		IAPSamsungManager.purchasedItemSuccessEvent -= purchasedItemSuccessEvent;
		IAPSamsungManager.purchasedItemFailureEvent -= purchasedItemFailureEvent;
	}

	public void retrieveItemInfoSuccessEvent(List<IAPSamsungItem> ItemList)
	{
		// Item details are only logged; nothing here reaches IAP.ProductReceived, so a
		// RequestProduct-style lookup gets no product result from this handler.
		Debug.Log("retrieveItemInfoSuccess: " + ItemList.Count);
		foreach(IAPSamsungItem item in ItemList) {
			Debug.Log("ItemID: " + item.ProductID);
		}
	}

	public void retrieveItemInfoFailureEvent(string Error)
	{
		// The prefix names the failing callback; for example, an error "X" arrives as
		// "retrieveItemInfoFailure: X".
		IAP.instance.Error ("retrieveItemInfoFailure: "+Error);
	}

	public void retrievePurchasedItemInfoSuccessEvent(List<IAPSamsungItem> PurchasedItemList)
	{
		Debug.Log("retrievePurchasedItemInfoSuccess: " + PurchasedItemList.Count);
		foreach(IAPSamsungItem item in PurchasedItemList) {
			Debug.Log("ItemID: " + item.ProductID);
		}
	}
	
	public void retrievePurchasedItemInfoFailureEvent(string Error)
	{
		Debug.Log("retrievePurchasedItemInfoFailureEvent: " + Error);
		IAP.instance.Error ("retrievePurchasedItemInfoFailureEvent: "+Error);
	}

	public void purchasedItemSuccessEvent(string ProductID)
	{
		Debug.Log("purchasedItemSuccessEvent");
		// Samsung reports the purchase directly, with no consume step as in the Google flow, and
		// the quantity is always 1.
		IAP.instance.Purchased (ProductID, 1);
	}
	
	public void purchasedItemFailureEvent(string Error)
	{
		Debug.Log("purchasedItemFailureEvent: " + Error);
		IAP.instance.Error ("purchasedItemFailureEvent: "+Error);
	}
}
