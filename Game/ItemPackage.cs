/*
 * Shows and sells one in-app purchase package, where packageID indexes both the product and the
 * gold tables. On Start the price label is localized as "buy" and the product is requested. The
 * matching reply writes the store price into the label and unsubscribes. A completed purchase
 * calls PackageBought, which credits the gold.
 */
using UnityEngine;

public class ItemPackage : MonoBehaviour
{
	public int packageID;
	public string packageIconName;
	public float price;
	public UILabel labelPackagePrice;

	// Use this for initialization
	void Start ()
	{
		CheckPrice();
	}

	private void CheckPrice()
	{
		if (labelPackagePrice.GetComponent<UILocalize>() == null)
		{
			labelPackagePrice.gameObject.AddComponent<UILocalize>();
		}
		labelPackagePrice.GetComponent<UILocalize>().key = "buy";
		
		IAP.instance.OnProductReceived += UpdatePrice;
		IAP.instance.RequestProduct(Constants.IAP_PACKAGES[packageID]);
	}

	private void UpdatePrice(IAPProduct product)
	{
		// Replies for other products are ignored, and the handler stays subscribed for them.
		if (product.productID == Constants.IAP_PACKAGES[packageID])
		{
			IAP.instance.OnProductReceived -= UpdatePrice;
			if (labelPackagePrice != null)
			{
				labelPackagePrice.text = product.price;
			}
		}
	}

	public void BuyPackage()
	{
		if (IAP.instance != null)
		{
			IAP.instance.SetEventReceiver(gameObject, "PackageBought", string.Empty);
			IAP.instance.BuyProduct(Constants.IAP_PACKAGES[packageID]);
		}
	}

	public void PackageBought()
	{
		GameKeys.SetCash(Constants.IAP_GOLD_AMOUNT[packageID], false);
		StoreManager.instance.UpdateCashLabel();
	}
}
