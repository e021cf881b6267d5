/*
 * Shows one in-app purchase bundle and grants its contents. Start fills the labels by packageKind,
 * picks the product ID and asks IAP.instance for product details. UpdatePrice then swaps the buy
 * label for that product's store price, and OnLocalize redraws the text while keeping that price.
 * OnBuy registers this object to receive a ProductBought message and starts the purchase.
 * ProductBought adds the items and tells weapon selections and store cards to refresh.
 */
using UnityEngine;

public class ItemPackageTemplate : MonoBehaviour {
	public enum KIND
	{
		BATTLEFIELD,
		STARTER
	}
	
	public KIND packageKind;
	public UILabel title;
	public UILabel item1Label;
	public UILabel item2Label;
	public UILabel item3Label;
	public UILabel priceLabel;
	public int item1Amount;
	public int item2Amount;
	public int item3Amount;
	
	private string productID;
	private string productPrice;
	
	void Start () {
		
		switch(packageKind) {
		case KIND.BATTLEFIELD:
			title.text = Localization.instance.Get("battlefield_pack");
			item1Label.text = item1Amount + " " + Localization.instance.Get("medkit_1");
			item2Label.text = item2Amount + " " + Localization.instance.Get("grenade_2");
			item3Label.text = item3Amount + " " + Localization.instance.Get("grenade_3");
			// productID has to be set before the price request below, because UpdatePrice matches
			// on it.
			productID = Constants.IAP_BATTLEFIELD_PACK;
			break;
		case KIND.STARTER:
			title.text = Localization.instance.Get("starter_pack");
			item1Label.text = "x" + item1Amount;
			item2Label.text = "x" + item2Amount;
			item3Label.text = "x" + item3Amount;
			productID = Constants.IAP_STARTER_PACK;
			break;
		}
		
		if (IAP.instance){
			IAP.instance.OnProductReceived += UpdatePrice;
			IAP.instance.RequestProduct(productID);
		}
		
		// This text stays until a product price arrives.
		priceLabel.text = Localization.instance.Get("buy");
		
		if(IAP.instance){
			IAP.instance.OnProductReceived += UpdatePrice;
			IAP.instance.RequestProduct(productID);
		}
	}
	
	void OnLocalize () {
		switch(packageKind) {
			case KIND.BATTLEFIELD:
				title.text = Localization.instance.Get("battlefield_pack");
				item1Label.text = item1Amount + " " + Localization.instance.Get("medkit_1");
				item2Label.text = item2Amount + " " + Localization.instance.Get("grenade_2");
				item3Label.text = item3Amount + " " + Localization.instance.Get("grenade_3");
				break;
			case KIND.STARTER:
				title.text = Localization.instance.Get("starter_pack");
				// Starter item labels are plain counts, so only the title needs translating.
				break;
		}
		
		// productPrice stays null until UpdatePrice sees the matching product.
		priceLabel.text = productPrice != null ? productPrice : Localization.instance.Get("buy");
	}
	
	private void UpdatePrice (IAPProduct product) {   
        // Events for other products are ignored, and the handler unsubscribes after the first
        // match.
        if (product.productID == productID) {            
            productPrice = product.price;
            priceLabel.text = productPrice;
            IAP.instance.OnProductReceived -= UpdatePrice;
        }
    }
	
	private void OnBuy() {
		if(IAP.instance) {
			IAP.instance.SetEventReceiver(gameObject, "ProductBought", string.Empty);
			IAP.instance.BuyProduct(productID);
		}
		
	}
	
	private void ProductBought() {
		switch(packageKind) {
		case KIND.BATTLEFIELD:
			GameKeys.SetItemAmount("medkit_1", item1Amount, false);
			GameKeys.SetItemAmount("grenade_2", item2Amount, false);
			GameKeys.SetItemAmount("grenade_3", item3Amount, false);
			break;
		case KIND.STARTER:
			GameKeys.SetIAPStarterPack();
			//Disable button
			DestroyImmediate(gameObject);
			StoreManager.instance.itemStoreGrid.repositionNow = true;
			GameKeys.SetWeaponAvailable(GameConstants.WeaponIDsPrefabs[1].Key);
			// Starter amounts do not follow label order: item1Amount goes to weapon ammo and
			// grenade_3, item2Amount to medkit_1, and item3Amount to grenade_2.
			GameKeys.SetWeaponAmmo(GameConstants.WeaponIDsPrefabs[1].Key, item1Amount, false);
			GameKeys.SetItemAmount("grenade_3", item1Amount, false);
			GameKeys.SetItemAmount("medkit_1", item2Amount, false);
			GameKeys.SetItemAmount("grenade_2", item3Amount, false);
			break;
		}
		
		//Update ammo amounts
		foreach(Transform selection in MainMenuEventReceiver.instance.weaponScrollList.transform) {
			selection.SendMessage("CheckWeaponAvailable", SendMessageOptions.DontRequireReceiver);
			selection.SendMessage("UpdateAmmoLabel", SendMessageOptions.DontRequireReceiver);
		}
		
		foreach(Transform card in StoreManager.instance.itemStoreGrid.transform) {
			card.SendMessage("UpdateAmount", SendMessageOptions.DontRequireReceiver);
		}
	}
}
