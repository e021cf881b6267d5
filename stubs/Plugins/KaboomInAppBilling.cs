// Stand-in for the Kaboom carrier billing plugin (KaboomInAppBilling), answering at once from StoreStandIn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KaboomInAppBilling : MonoBehaviour
{
	public enum LANGUAGE { ENGLISH }

	public static event Action<string, string, string> productReceivedEvent;
	public static event Action<string> productFailedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string[]> restoreSucceededEvent;
	public static event Action<string> restoreFailedEvent;

	/// <summary>
	/// appID and secretKey are ignored here, while the real plugin passes them to its billing
	/// service.
	/// </summary>
	public static void Init(string appID, string secretKey, LANGUAGE language)
	{
		Debug.Log("Billing ready (" + language + ")");
	}

	public static void RequestProduct(string productID)
	{
		List<StoreStandIn.Product> found = StoreStandIn.Query(new string[] { productID });
		if (found.Count > 0) {
			if (productReceivedEvent != null)
				productReceivedEvent(found[0].id, found[0].title, found[0].price);
		} else if (productFailedEvent != null)
			productFailedEvent("unknown product " + productID);
	}

	public static void Purchase(string productID)
	{
		string declined = StoreStandIn.Buy(productID);
		if (declined == null) {
			if (purchaseSucceededEvent != null)
				purchaseSucceededEvent(productID);
		} else if (purchaseFailedEvent != null)
			purchaseFailedEvent(declined);
	}

	// Reports what is owned; fails when nothing is.
	public static void RestoreAll()
	{
		if (StoreStandIn.owned.Count > 0) {
			if (restoreSucceededEvent != null)
				restoreSucceededEvent(StoreStandIn.owned.ToArray());
		} else if (restoreFailedEvent != null)
			restoreFailedEvent("nothing to restore");
	}
}
