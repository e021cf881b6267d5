// Stand-in for the app stores' servers (Google Play, Amazon, Kaboom, Samsung Apps): the one store behind every
// billing SDK stand-in. It knows no product and declines every purchase as unpaid until a test's own call says
// otherwise (AddProduct, pays = true). A paid purchase is owned until consumed.
using System.Collections.Generic;
using UnityEngine;

public static class StoreStandIn
{
	internal class Product
	{
		public string id, title, price;
	}

	// Set only by a test: when true a purchase of a catalogue product is paid.
	public static bool pays;
	static List<Product> catalogue = new List<Product>();
	internal static List<string> owned = new List<string>();

	public static void AddProduct(string id, string title, string price)
	{
		Product p = Find(id);
		if (p == null) {
			p = new Product();
			p.id = id;
			catalogue.Add(p);
		}
		p.title = title;
		p.price = price;
	}

	// Back to an empty catalogue, nothing owned, unpaid.
	public static void Clear()
	{
		catalogue.Clear();
		owned.Clear();
		pays = false;
	}

	static Product Find(string id)
	{
		return catalogue.Find(p => p.id == id);
	}

	// The catalogue's entries for the ids asked, in the order asked.
	internal static List<Product> Query(string[] ids)
	{
		List<Product> found = new List<Product>();
		foreach (string id in ids) {
			Product p = Find(id);
			if (p != null)
				found.Add(p);
		}
		return found;
	}

	// null when paid (the product is then owned), else why it was declined.
	internal static string Buy(string id)
	{
		string declined = Find(id) == null ? "unknown product " + id : pays ? null : "payment declined (unpaid) for " + id;
		if (declined == null)
			owned.Add(id);
		Debug.Log("Store: " + (declined ?? "paid for " + id));
		return declined;
	}

	internal static bool Consume(string id)
	{
		return owned.Remove(id);
	}
}
