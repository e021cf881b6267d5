/*
 * Holds a shop item's data: ID, price, icon sprite names and, for upgradable items, upgrade
 * prices.
 */
using UnityEngine;

public class ItemInformation : MonoBehaviour
{
	public enum PurchaseType
	{
		inGameCash,
		IAP
	}
	
	public string itemID;
	
	public int price;

	public string[] itemIconName = new string[1];
	public string[] itemBigIconName = new string[1];
	
	public bool upgrade;
	public int[] upgradePrices;
}
