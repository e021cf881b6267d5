/*
 * Drives one store card for an item. SetUp caches the item, works out display prices, binds
 * localization keys and icons, then shows the standard face. UpgradeCard switches to the upgrade
 * face, and ConfirmUpgrade passes the upgrade to the store manager and switches back. OnBuy passes
 * a purchase on and raises onBuyEvent. The saved level from GameKeys picks icons, prices and armor
 * values, and it is read again on every call. SetUp must run first.
 */
using UnityEngine;

public class ItemCardTemplate : MonoBehaviour {
	public delegate void OnBuyEvent();
	public event OnBuyEvent onBuyEvent;
	public UISprite itemIcon;
	public UISprite[] itemUpgradeIcons;
	public UILabel[] itemUpgradeValues;
	public UILabel itemTitle;
	public UILabel itemDescription;
	public UILabel itemAmount;
	public UILabel itemPrice;
	public UILabel itemUpgradePrice;
	public UILabel itemUpgradeButtonText;
	public GameObject buttonUpgrade;
	public GameObject cardStandard;
	public GameObject cardUpgrade;
	public bool useBigIcons;
	
	private bool upgrade;
	
	private ItemInformation itemInfo;
	public bool disablePurchases;
	
	private int iPrice;
	private int[] upgradePrice;

	public void SetUp (ItemInformation item) {
		itemInfo = item;
		upgrade = item.upgrade;
		//Get price depending on business model
		iPrice = itemInfo.price;
		// In the gacha freemium model, prices are scaled and the int cast truncates them, e.g. 150
		// with a multiplier of 1.5 gives 225.
		if(Constants.businessModel == Constants.BUSINESS_MODEL.GACHA_FREEMIUM) {
			iPrice = (int)(itemInfo.price * GameConstants.StorePriceMultiplierPremium);
		}
		//Get prices for upgrades depending on business model
		upgradePrice = new int[itemInfo.upgradePrices.Length];
		for(int i = 0; i < itemInfo.upgradePrices.Length; ++i) {
			upgradePrice[i] = itemInfo.upgradePrices[i];
			if(Constants.businessModel == Constants.BUSINESS_MODEL.GACHA_FREEMIUM) {
				upgradePrice[i] = (int)(itemInfo.upgradePrices[i] * GameConstants.StorePriceMultiplierPremium);
			}
		}
		
		if(!itemTitle.GetComponent<UILocalize>()) {
			itemTitle.gameObject.AddComponent<UILocalize>();
		}
		itemTitle.GetComponent<UILocalize>().key = itemInfo.itemID;

		if(!itemDescription.GetComponent<UILocalize>()) {
			itemDescription.gameObject.AddComponent<UILocalize>();
		}
		
		itemDescription.GetComponent<UILocalize>().key = item.itemID + "_description";
		
		// The saved level indexes the icon arrays directly, so they need an entry for each level.
		int level = GameKeys.GetItemLevel(itemInfo.itemID);
		if(useBigIcons) {
			itemIcon.spriteName = itemInfo.itemBigIconName[level];
		}
		else {
			itemIcon.spriteName = itemInfo.itemIconName[level];
		}
		itemIcon.MakePixelPerfect();
		UpdateAmount();
		
		if(upgrade) {
			UpdateLevel();
		}
		else {
			buttonUpgrade.SetActiveRecursively(false);
		}
		
		cardStandard.SetActiveRecursively(true);
		cardUpgrade.SetActiveRecursively(false);
		
	}
	
	public void UpgradeCard() {
		int level = GameKeys.GetItemLevel(itemInfo.itemID);
		// The upgrade face opens only below the top level. UpdateLevel still refreshes the labels
		// either way.
		if(level < upgradePrice.Length) {
			cardStandard.SetActiveRecursively(false);
			cardUpgrade.SetActiveRecursively(true);
			buttonUpgrade.SetActiveRecursively(false);
		}
		
		UpdateLevel();
	}

	public void UpdateAmount () {
		itemAmount.text = GameKeys.GetItemAmount(itemInfo.itemID).ToString();
		itemPrice.text = iPrice.ToString();
	}
	
	public void UpdateLevel() {
		if(disablePurchases) { return; }
		
		int level = GameKeys.GetItemLevel(itemInfo.itemID);
		
		// At or past the last level the button reads max, and no next-level preview is built.
		if(level >= upgradePrice.Length) {
			itemUpgradeButtonText.text = Localization.instance.Get("max");
			if(itemUpgradeButtonText.GetComponent<UILocalize>()) {
				itemUpgradeButtonText.GetComponent<UILocalize>().key = "max";
			}
			itemIcon.spriteName = useBigIcons ? itemInfo.itemBigIconName[level] : itemInfo.itemIconName[level];
			itemIcon.MakePixelPerfect();
		}
		else {
			itemUpgradePrice.text = upgradePrice[level].ToString();
			
			if(!itemUpgradeButtonText.GetComponent<UILocalize>()) {
				itemUpgradeButtonText.gameObject.AddComponent<UILocalize>();
			}
			
			itemUpgradeButtonText.GetComponent<UILocalize>().key = "upgrade";
			// Shows the current level next to the next one, e.g. level 1 with three upgrade prices
			// uses icons 1 and 2, price upgradePrice[1] and armor 1 and 2. The icon and armor
			// arrays therefore need one more entry than upgradePrice.
			itemUpgradeIcons[0].spriteName = useBigIcons ? itemInfo.itemBigIconName[level] : itemInfo.itemIconName[level];
			itemUpgradeIcons[1].spriteName = useBigIcons ? itemInfo.itemBigIconName[level + 1] : itemInfo.itemIconName[level + 1];
			itemIcon.spriteName = itemUpgradeIcons[0].spriteName;
			itemUpgradeIcons[0].MakePixelPerfect();
			itemUpgradeIcons[1].MakePixelPerfect();
			itemIcon.MakePixelPerfect();
			
			PowerUpController power = itemInfo.GetComponent<PowerUpController>();
			itemUpgradeValues[0].text = "+" + power.armor[level].ToString();
			itemUpgradeValues[1].text = "+" + power.armor[level + 1].ToString();
		}
	}

	public void OnBuy() {
		if(disablePurchases) { return; }
		// The card is passed along with the item, and listeners are told only after the store
		// manager call returns.
		MainMenuEventReceiver.instance.storeManager.BuyItem(itemInfo, this);
		if (onBuyEvent != null) {
			onBuyEvent();
		}
	}
	
	public void ConfirmUpgrade() {
		if(disablePurchases) { return; }
		MainMenuEventReceiver.instance.storeManager.UpgradeItem(itemInfo, this);
		cardStandard.SetActiveRecursively(true);
		cardUpgrade.SetActiveRecursively(false);
		buttonUpgrade.SetActiveRecursively(true);
	}

	void OnDestroy () {
		onBuyEvent = null;
	}
}
