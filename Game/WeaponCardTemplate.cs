/*
 * A shop card for one weapon. SetupCard fills its name, image, price and stat pips from
 * localization keys and from an instantiated copy of the weapon prefab, then shows the standard
 * face. The card has two faces, cardStandard and cardUpgrade. UpgradeButton either opens the
 * upgrade face for an owned weapon or asks the store manager to buy it, and FinishUpgrade switches
 * back. ConfirmUpgrade spends cash on one stat level and redraws the pips and prices. The three
 * events tell listeners about opening, finishing and confirming, and are cleared in OnDestroy.
 * SetupCard must run first, because every other method reads weaponIndex or weaponReference.
 */
using UnityEngine;

public class WeaponCardTemplate : MonoBehaviour {
	public delegate void OnCardEvent();
	public event OnCardEvent onUpgradeOpen;
	public event OnCardEvent onUpgradeFinished;
	public event OnCardEvent onUpgradeConfirmed;
	
	/// <summary>
	/// Index into GameConstants.WeaponIDsPrefabs. Its Key is used for localization and GameKeys
	/// lookups, and its Value names the prefab under Resources/Weapons.
	/// </summary>
	public int weaponIndex;
	
	public UILabel weaponName;
	public UILabel weaponDescription;
	public UISprite weaponImage;
	/// <summary>
	/// One SpriteList per upgradeable stat, in the same stat order as GameKeys.GetWeaponStatLevel.
	/// Each list element is one level pip.
	/// </summary>
	public SpriteList[] weaponStatsLevel;
	public UILabel[] labelStatName;
	public UILabel labelDamageValue;
	public UILabel labelFireRateValue;
	public UISprite weaponCashIcon;
	public UILabel labelWeaponPrice;
	/// <summary>
	/// One price label per stat. The order is 0 reloading, 1 clip size, 2 accuracy and 3 damage,
	/// matching the price arrays paired with them in SetUpgradeSelection and ConfirmUpgrade.
	/// </summary>
	public UILabel[] labelUpgradePrice;
	
	public UILabel labelUpgradeButtonText;
	
	public GameObject buttonUpgrade;
	public UILabel labelUpgradeWeapon;
	
	public GameObject cardStandard;
	public GameObject cardUpgrade;
	public UISlicedSprite spriteSelected;
	
	public Color colorLabelStandard;
	public Color colorLabelSelected;
	
	public string levelCurrentSpriteName = "stats_current";
	/// <summary>
	/// SetUpgradeSelection puts this sprite on the pip for the next level of the selected stat.
	/// </summary>
	public string levelUpgradeSpriteName = "stats_upgrade";
	
	/// <summary>
	/// Stat index most recently passed to SetUpgradeSelection. ConfirmUpgrade logs it and reapplies
	/// it after an upgrade.
	/// </summary>
	private int upgradeSelection;
	
	/// <summary>
	/// Set only by SetupCard. Every price and stat rating the card shows is read from it.
	/// </summary>
	private WeaponController weaponReference;
	
	// disable upgrades on inside mission shopping
	public bool disableUpgrades = false;
	
	/// <summary>
	/// Visible only while GameKeys reports the weapon as unavailable; see UpdateLockedSprite.
	/// </summary>
	public UISprite lockedSprite;
	
	/// <summary>
	/// Ends with FinishUpgrade, which fires onUpgradeFinished, so handlers attached before setup
	/// are called once during it.
	/// </summary>
	public void SetupCard (int weaponIndex) {
		this.weaponIndex = weaponIndex;
		
		weaponName.GetComponent<UILocalize>().key = GameConstants.WeaponIDsPrefabs[weaponIndex].Key;
		weaponImage.spriteName = Localization.instance.Get(GameConstants.WeaponIDsPrefabs[weaponIndex].Key + "_spriteName");
		weaponImage.MakePixelPerfect();
		// This runs after MakePixelPerfect has set the native size, so the image ends up 20%
		// larger than pixel-perfect.
		weaponImage.cachedTransform.localScale *= 1.2f;
		// weaponDescription
		
		if (weaponDescription.GetComponent<UILocalize>() == null) {
			weaponDescription.gameObject.AddComponent<UILocalize>();
		}
		weaponDescription.GetComponent<UILocalize>().key = GameConstants.WeaponIDsPrefabs[weaponIndex].Key + "_description";
		
		// The prefab's WeaponController is the source of prices and stat ratings; the card holds
		// a copy of it as weaponReference.
		GameObject weaponPrefab = Resources.Load("Weapons/" + GameConstants.WeaponIDsPrefabs[weaponIndex].Value) as GameObject;
		weaponReference = ((GameObject)Instantiate(weaponPrefab)).GetComponent<WeaponController>();
		
		// In the premium model every price is scaled and truncated by the int cast, so a price of
		// 250 with a multiplier of 1.5 becomes 375. The scaled values are written onto the card's
		// copy, so the prefab keeps its prices for the next visit.
		if(Constants.businessModel==Constants.BUSINESS_MODEL.PREMIUM){
			weaponReference.weaponPrice = (int)(weaponReference.weaponPrice * GameConstants.StorePriceMultiplierPremium);
			
			for(int i=0; i<weaponReference.levelAccuracyUpgradePrice.Length; i++){
				weaponReference.levelAccuracyUpgradePrice[i] = (int)(weaponReference.levelAccuracyUpgradePrice[i] * GameConstants.StorePriceMultiplierPremium);
			}
			
			for(int i=0; i<weaponReference.levelClipSizeUpgradePrice.Length; i++){
				weaponReference.levelClipSizeUpgradePrice[i] = (int)(weaponReference.levelClipSizeUpgradePrice[i] * GameConstants.StorePriceMultiplierPremium);
			}
			
			for(int i=0; i<weaponReference.levelDamageUpgradePrice.Length; i++){
				weaponReference.levelDamageUpgradePrice[i] = (int)(weaponReference.levelDamageUpgradePrice[i] * GameConstants.StorePriceMultiplierPremium);
			}
			
			for(int i=0; i<weaponReference.levelReloadingUpgradePrice.Length; i++){
				weaponReference.levelReloadingUpgradePrice[i] = (int)(weaponReference.levelReloadingUpgradePrice[i] * GameConstants.StorePriceMultiplierPremium);
			}
		}
		
		labelWeaponPrice.text = weaponReference.weaponPrice.ToString();
		
		LoadWeaponStats();
		
		for(int i=0; i<labelStatName.Length; i++) {
			labelStatName[i].color = colorLabelStandard;
		}
		
		if (labelDamageValue.GetComponent<UILocalize>() == null) {
			labelDamageValue.gameObject.AddComponent<UILocalize>();
		}
		if (labelFireRateValue.GetComponent<UILocalize>() == null) {
			labelFireRateValue.gameObject.AddComponent<UILocalize>();
		}
		
		// A rating outside low, medium and high leaves the label's existing key unchanged.
		switch(weaponReference.damageValue)
		{
		case WeaponController.StatValue.low:
			labelDamageValue.GetComponent<UILocalize>().key = "damage_low";
			break;
		case WeaponController.StatValue.medium:
			labelDamageValue.GetComponent<UILocalize>().key = "damage_medium";
			break;
		case WeaponController.StatValue.high:
			labelDamageValue.GetComponent<UILocalize>().key = "damage_high";
			break;
		}
		
		switch(weaponReference.fireRateValue)
		{
		case WeaponController.StatValue.low:
			labelFireRateValue.GetComponent<UILocalize>().key = "fire_rate_low";
			break;
		case WeaponController.StatValue.medium:
			labelFireRateValue.GetComponent<UILocalize>().key = "fire_rate_medium";
			break;
		case WeaponController.StatValue.high:
			labelFireRateValue.GetComponent<UILocalize>().key = "fire_rate_high";
			break;
		}
		FinishUpgrade();
		
		CheckWeaponAvailable();
	}
	
	/// <summary>
	/// An owned weapon, or the all-weapons purchase, hides the price and cash icon and shows the
	/// upgrade text instead. UpdateLockedSprite checks only the per-weapon flag.
	/// </summary>
	public void CheckWeaponAvailable(){
		bool enabled = GameKeys.GetWeaponAvailable(GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
		
		if(enabled || GameKeys.GetIAPAllWeapons()){
			weaponCashIcon.enabled = false;
			labelWeaponPrice.enabled = false;
			labelUpgradeButtonText.enabled = true;
		}else{
			weaponCashIcon.enabled = true;
			labelWeaponPrice.enabled = true;
			labelUpgradeButtonText.enabled = false;
		}
		
		UpdateLockedSprite();
	}
	
	/// <summary>
	/// Does nothing for a weapon that is not available. Clearing the highlight on this card is left
	/// to Unselect.
	/// </summary>
	public void SelectWeapon () {
		if(GameKeys.GetWeaponAvailable(GameConstants.WeaponIDsPrefabs[weaponIndex].Key)) {
			MainMenuEventReceiver.instance.SelectWeapon(weaponIndex);
			spriteSelected.enabled = true;
		}
	}
	
	public void Unselect() {
		spriteSelected.enabled = false;
	}
	
	/// <summary>
	/// For an owned weapon this opens the upgrade face. Otherwise it tries to buy the weapon at
	/// weaponReference's price, which may be premium-scaled, and selects it only when BuyWeapon
	/// returns true.
	/// </summary>
	private void UpgradeButton () {
		if(disableUpgrades) {
			return;
		}
		
		
		if(GameKeys.GetWeaponAvailable(GameConstants.WeaponIDsPrefabs[weaponIndex].Key)) {
			cardStandard.SetActiveRecursively(false);
			cardUpgrade.SetActiveRecursively(true);
			
			// Must come before SetUpgradeSelection. LoadWeaponStats paints the pip at the current
			// level black, which would hide the upgrade pip if the order were reversed.
			LoadWeaponStats();
			
			SetUpgradeSelection(0);
			
			SelectWeapon();
			
			if(onUpgradeOpen != null) {
				onUpgradeOpen();
			}
		}else{
			if(MainMenuEventReceiver.instance.storeManager.BuyWeapon(weaponReference.weaponPrice, this)) {
				SelectWeapon();
			}
		}
	}
	
	/// <summary>
	/// Records this card's weapon as bought at a price of 0.
	/// </summary>
	private void AllWeaponsBought(){
		MainMenuEventReceiver.instance.storeManager.BuyWeapon(0, this);
	}
	
	private void FinishUpgrade () {
		cardStandard.SetActiveRecursively(true);
		cardUpgrade.SetActiveRecursively(false);
		
		if(onUpgradeFinished != null) {
			onUpgradeFinished();
		}
	}
	
	/// <summary>
	/// selection is a stat index from 0 to 3. The events and the receiver notification fire even
	/// when the level check or cash check fails and nothing is bought.
	/// </summary>
	private void ConfirmUpgrade (int selection) {
		if(disableUpgrades) {
			return;
		}
		
		SetUpgradeSelection(selection);
		
		int upgradeLevel = 0;
		
		// A stat whose level has reached the end of its price array keeps a price of 0 here.
		// Example: reloading at level 3 with five prices gives upgradePrices[0] =
		// levelReloadingUpgradePrice[3].
		int[] upgradePrices = new int[labelUpgradePrice.Length];
		
		upgradeLevel = GameKeys.GetWeaponLevelReloading(GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
		if (upgradeLevel < weaponReference.levelReloadingUpgradePrice.Length) {
			upgradePrices[0] = weaponReference.levelReloadingUpgradePrice[upgradeLevel];
		}
		upgradeLevel = GameKeys.GetWeaponLevelClipSize(GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
		if (upgradeLevel < weaponReference.levelClipSizeUpgradePrice.Length) {
			upgradePrices[1] = weaponReference.levelClipSizeUpgradePrice[upgradeLevel];
		}
		upgradeLevel = GameKeys.GetWeaponLevelAccuracy(GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
		if (upgradeLevel < weaponReference.levelAccuracyUpgradePrice.Length) {
			upgradePrices[2] = weaponReference.levelAccuracyUpgradePrice[upgradeLevel];
		}
		upgradeLevel = GameKeys.GetWeaponLevelDamage(GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
		if (upgradeLevel < weaponReference.levelDamageUpgradePrice.Length) {
			upgradePrices[3] = weaponReference.levelDamageUpgradePrice[upgradeLevel];
		}
		
		// Two conditions must hold: the chosen stat is below level 10 and the player can pay the
		// price. Only then are the level and the cash changed.
		if(
			GameKeys.GetWeaponStatLevel(selection, GameConstants.WeaponIDsPrefabs[weaponIndex].Key) < 10 &&
			StoreManager.instance.CheckEnoughCash(upgradePrices[selection])
			) {
			GameKeys.SetWeaponStatLevel(selection, GameConstants.WeaponIDsPrefabs[weaponIndex].Key, 1, false);
			GameKeys.SetCash(-upgradePrices[selection], false);
			
			if(Flurry.instance){
				Flurry.instance.ClearData();
				// Logs upgradeSelection, which SetUpgradeSelection(selection) above has just set to
				// selection.
				Flurry.instance.AddData(GameConstants.WeaponIDsPrefabs[weaponIndex].Value, upgradeSelection.ToString());
				Flurry.instance.SendData("Weapon Upgrade");
			}
		}
		
		// Repaints every pip from the stored levels, so a bought level turns white.
		LoadWeaponStats();
		
		// Runs again after the level change and the recolouring so the price labels and the
		// highlighted next-level sprite move up one step.
		SetUpgradeSelection(upgradeSelection);
		
		MainMenuEventReceiver.instance.OnWeaponUpgraded();
		
		if(onUpgradeConfirmed != null) {
			onUpgradeConfirmed();
		}
	}
	
	/// <summary>
	/// Highlights the chosen stat's name and writes each stat's next-level price, or the localized
	/// "max" once its level reaches the end of the price array. It also marks the selected stat's
	/// next pip. Example: level 2 with five prices shows storeValue[i][2] and marks list[2]. This
	/// needs at least level+1 pips in that list.
	/// </summary>
	private void SetUpgradeSelection (int selection) {
		upgradeSelection = selection;
		
		for(int i=0; i<labelStatName.Length; i++) {
			labelStatName[i].color = colorLabelStandard;
		}
		labelStatName[selection].color = colorLabelSelected;
		
		string priceText;
		
		// The row order here sets the stat index used by the labels, the pips and
		// GameKeys.GetWeaponStatLevel.
		int[][] storeValue = {
			weaponReference.levelReloadingUpgradePrice,
			weaponReference.levelClipSizeUpgradePrice,
			weaponReference.levelAccuracyUpgradePrice,
			weaponReference.levelDamageUpgradePrice
		};
		
		for(int i=0; i<labelUpgradePrice.Length; i++) {
			int currentLevel = GameKeys.GetWeaponStatLevel(i, GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
			if(currentLevel < storeValue[i].Length) {
				priceText = storeValue[i][currentLevel].ToString();
				// set upgrade sprite level
				if(i == selection) {
					weaponStatsLevel[i].list[currentLevel].spriteName = levelUpgradeSpriteName;
					weaponStatsLevel[i].list[currentLevel].color = Color.white;
				}
			}else{
				priceText = Localization.instance.Get("max");
			}
			labelUpgradePrice[i].text = priceText;
		}
		
	}
	
	/// <summary>
	/// Pips below the stored level are white and the rest are black. For example, level 3 lights
	/// pips 0 to 2.
	/// </summary>
	private void LoadWeaponStats () {
		for(int i=0; i<weaponStatsLevel.Length; i++) {
			int currentLevel = GameKeys.GetWeaponStatLevel(i, GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
			for(int j=0; j<weaponStatsLevel[i].list.Length; j++) {
				if(j < currentLevel) {
					weaponStatsLevel[i].list[j].color = Color.white;
				}else{
					weaponStatsLevel[i].list[j].color = Color.black;
				}
			}
		}
	}
	
	private void UpdateLockedSprite()
	{
		if(GameKeys.GetWeaponAvailable(GameConstants.WeaponIDsPrefabs[weaponIndex].Key)){
			lockedSprite.enabled = false;
		}else{
			lockedSprite.enabled = true;
		}
	}
	
	/// <summary>
	/// Drops all subscribers, so the events hold no handlers once the card is destroyed.
	/// </summary>
	void OnDestroy () {
		onUpgradeConfirmed = null;
		onUpgradeFinished = null;
		onUpgradeOpen = null;
	}
	
}
