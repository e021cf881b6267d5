// Stand-in for the Samsung Apps in-app purchase plugin (IAPSamsung, IAPSamsungManager), answering at once from
// StoreStandIn.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IAPSamsung
{
	public static void initIAP(string itemGroupID, int mode, bool showSuccessDialog)
	{
		Debug.Log("Billing ready (group " + itemGroupID + ")");
	}

	public static void purchaseProduct(string productID)
	{
		string declined = StoreStandIn.Buy(productID);
		if (declined == null) {
			if (IAPSamsungManager.purchasedItemSuccessEvent != null)
				IAPSamsungManager.purchasedItemSuccessEvent(productID);
		} else if (IAPSamsungManager.purchasedItemFailureEvent != null)
			IAPSamsungManager.purchasedItemFailureEvent(declined);
	}
}

// The plugin's component and its events, raised by IAPSamsung.
public class IAPSamsungManager : MonoBehaviour
{
	public static Action<List<IAPSamsungItem>> retrieveItemInfoSuccessEvent;
	public static Action<string> retrieveItemInfoFailureEvent;
	public static Action<List<IAPSamsungItem>> retrievePurchasedItemInfoSuccessEvent;
	public static Action<string> retrievePurchasedItemInfoFailureEvent;
	public static Action<string> purchasedItemSuccessEvent;
	public static Action<string> purchasedItemFailureEvent;
}

public class IAPSamsungItem
{
	public string ProductID;
}
