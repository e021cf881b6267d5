// Stand-in for the Amazon Appstore in-app purchasing plugin (AmazonIAP, AmazonIAPManager), answering at once from
// StoreStandIn.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AmazonIAP
{
	// Answers with the asked skus the store lacks and the items it has.
	public static void initiateItemDataRequest(string[] skus)
	{
		List<string> unavailable = new List<string>(skus);
		List<AmazonItem> items = new List<AmazonItem>();
		foreach (StoreStandIn.Product p in StoreStandIn.Query(skus)) {
			unavailable.Remove(p.id);
			AmazonItem item = new AmazonItem();
			item.sku = p.id;
			item.title = p.title;
			item.price = p.price;
			items.Add(item);
		}
		if (AmazonIAPManager.itemDataRequestFinishedEvent != null)
			AmazonIAPManager.itemDataRequestFinishedEvent(unavailable, items);
	}

	public static void initiatePurchaseRequest(string sku)
	{
		string declined = StoreStandIn.Buy(sku);
		if (declined == null) {
			if (AmazonIAPManager.purchaseSuccessfulEvent != null)
				AmazonIAPManager.purchaseSuccessfulEvent(sku);
		} else if (AmazonIAPManager.purchaseFailedEvent != null)
			AmazonIAPManager.purchaseFailedEvent(declined);
	}
}

// The plugin's component and its events, raised by AmazonIAP.
public class AmazonIAPManager : MonoBehaviour
{
	public static Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static Action<string> purchaseSuccessfulEvent;
	public static Action<string> purchaseFailedEvent;
}

public class AmazonItem
{
	public string sku, title, price;
}
