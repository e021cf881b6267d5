/*
 * Detail panel for the selected world. It shows the wanted enemy, the level buttons with their
 * star pips, and the chosen stage's difficulty and recommendations, which it reads from the card
 * passed to OnSelectedWorld. lastEnabledLevel decides which buttons are open and which levels
 * SelectLevel accepts; SetEnabledLevel sets it, and SetWorldLocked sets it to -1. A locked world
 * shows an unlock button, priced from IAP in the freemium model or from LevelManager.worldPrices
 * otherwise. An unlock-all-cities face replaces the standard UI while SetUnlockAllCities(true,
 * ...) is in effect.
 */
using UnityEngine;

using AnimationOrTween;

public class WorldInformationUI : MonoBehaviour {
	
	public UILabel worldStars;
	
	public UISprite lockedSprite;
	public UILabel lockedDescription;
	
	public GameObject unlockButton;
	public UILabel unlockPrice;
	
	public GameObject recommendation;
	public UISprite wantedEnemy;
	public UILabel wantedEnemyName;
	public UIImageButton[] levelButtons;
	public string spriteName_button_normal;
	public string spriteName_button_selected;
	public string spriteName_button_locked;
	public string spriteName_button_locked_pressed;

	public UILabel stageDifficulty;
	public UISprite recommendedWeapon;
	public UISprite recommendedEquipment;
	
	/// <summary>
	/// Index of the highest open level. It is -1 while the world is locked, so every button is
	/// locked.
	/// </summary>
	private int lastEnabledLevel;
	
	private string productID;
	
	/// <summary>
	/// Card of the most recently selected world. It stays null until OnSelectedWorld runs.
	/// </summary>
	private WorldCardTemplate card;
	
	// unlock all cities card stuffs
	public GameObject unlockAllCities;
	public GameObject standardUI;
	public UnlockAllTemplate unlockAllCitiesCard;
	public UILabel unlockAllCitiesPriceLabel;
	
	public Color colorEasy;
	public Color colorMedium;
	public Color colorHard;
		
	public void OnSelectedWorld(int worldID, WorldCardTemplate card)
	{
		wantedEnemyName.text = Localization.instance.Get("world" + worldID + "_enemyName");
		wantedEnemy.spriteName = Localization.instance.Get("world" + worldID + "_spriteEnemyName");
		wantedEnemy.MakePixelPerfect();
		
		this.card = card;
		
		SetUnlockAllCities(false, null);
	}
	
	/// <summary>
	/// An index past the end is clamped to the last button. For example, progress 5 with five
	/// buttons highlights button 4.
	/// </summary>
	public void SetSelectedButton(int index)
	{
		if(index >= levelButtons.Length) index = levelButtons.Length-1;
		
		levelButtons[index].target.spriteName = spriteName_button_selected;
		levelButtons[index].normalSprite = spriteName_button_selected;
		levelButtons[index].hoverSprite = spriteName_button_selected;
		levelButtons[index].pressedSprite = spriteName_button_selected;
	}
	
	/// <summary>
	/// Levels above lastEnabledLevel are ignored. A difficulty of 1 reads as medium, 2 as hard, and
	/// any other value as easy.
	/// </summary>
	public void SelectLevel (int level) {
		if(level > lastEnabledLevel) return;
		
		if(card != null) {
			string difficultyLanguage = "easy";
			stageDifficulty.color = colorEasy;
			if(card.stageDifficulty[level] == 1) {
				difficultyLanguage = "medium";
				stageDifficulty.color = colorMedium;
			}
			if(card.stageDifficulty[level] == 2) {
				difficultyLanguage = "hard";
				stageDifficulty.color = colorHard;
			}
			stageDifficulty.text = Localization.instance.Get(difficultyLanguage);
		
			recommendedWeapon.spriteName = card.recommendedWeapons[level];
			recommendedWeapon.MakePixelPerfect();
			
			recommendedEquipment.spriteName = card.recommendedEquipment[level];
			recommendedEquipment.MakePixelPerfect();
		}
		
		// Resets every open button to the normal sprite, so only the button marked next keeps the
		// selected look.
		UpdateButtons();

		MainMenuEventReceiver.instance.OnSelectLevel(level);
		SetSelectedButton(level);
	}
	
	/// <summary>
	/// Shows the unlocked face and lights each open level's star pips by its stored stars. Star
	/// lookups use LevelManager.selectedWorld, not a parameter. Example: four buttons, level 2, and
	/// stars 3, 2, 0 give "5/12".
	/// </summary>
	public void SetEnabledLevel(int level) {
		int totalStars = 0;
		
		lastEnabledLevel = level;
		
		lockedSprite.gameObject.SetActiveRecursively(false);
		unlockButton.SetActiveRecursively(false);
		recommendation.SetActiveRecursively(true);
		lockedDescription.gameObject.SetActiveRecursively(false);
		
		UpdateButtons();

		// update buttons sprites
		for(int i=0; i<levelButtons.Length; i++) {
			if(i <= lastEnabledLevel) {
				
				int stars = GameKeys.GetLevelStars(LevelManager.instance.selectedWorld, i);
				totalStars += stars;
				
				SpriteList sprites = levelButtons[i].GetComponent<SpriteList>();
				for(int j=0; j<sprites.list.Length; j++) {
					if(j < stars) {
						sprites.list[j].color = Color.white;
					}else{
						sprites.list[j].color = Color.black;
					}
				}
				
			}else{
				
				SpriteList sprites = levelButtons[i].GetComponent<SpriteList>();
				for(int j=0; j<sprites.list.Length; j++) {
					sprites.list[j].alpha = 0;
				}
				
			}
		}
		
		worldStars.text = totalStars + "/" + (levelButtons.Length * 3);
		
		MainMenuEventReceiver.instance.UpdateStars();
		
		// Selects the last open level, which also highlights its button and notifies
		// MainMenuEventReceiver.
		SelectLevel(lastEnabledLevel);
		
	}
	
	/// <summary>
	/// In the freemium model this requests the price for the current productID, and UpdatePrice
	/// replaces the "buy" text when the product arrives.
	/// </summary>
	public void SetWorldLocked() {
		if(Constants.businessModel==Constants.BUSINESS_MODEL.FREEMIUM){
			// request product price on IAP
			if(IAP.instance){
				IAP.instance.RequestProduct(productID);
				IAP.instance.OnProductReceived += UpdatePrice;
			}
			unlockPrice.text = Localization.instance.Get("buy");
		}else{
			unlockPrice.text = LevelManager.instance.worldPrices[LevelManager.instance.selectedWorld-1].ToString();
		}
		
		if(card != null){
			// The difficulty shown for a locked world is that of stage index 2.
			int level = 2;
			string difficultyLanguage = "easy";
			stageDifficulty.color = colorEasy;
			if(card.stageDifficulty[level] == 1) {
				difficultyLanguage = "medium";
				stageDifficulty.color = colorMedium;
			}
			if(card.stageDifficulty[level] == 2) {
				difficultyLanguage = "hard";
				stageDifficulty.color = colorHard;
			}
			stageDifficulty.text = Localization.instance.Get(difficultyLanguage);
		}else{
			stageDifficulty.text = string.Empty;
		}
		
		lockedSprite.gameObject.SetActiveRecursively(true);
		unlockButton.gameObject.SetActiveRecursively(true);
		recommendation.SetActiveRecursively(false);
		lockedDescription.gameObject.SetActiveRecursively(true);
		
		lockedDescription.text = Localization.instance.Get("world" + LevelManager.instance.selectedWorld + "_locked_description");
		
		worldStars.text = "0/" + (levelButtons.Length*3);
		lastEnabledLevel = -1;
		
		UpdateButtons();
	}
	
	/// <summary>
	/// Open buttons get normal sprites, the selected sprite when pressed, a visible label and an
	/// enabled collider. Locked buttons get locked sprites, no label and no collider, and their
	/// star pips are hidden with alpha 0.
	/// </summary>
	public void UpdateButtons(){
		// update buttons sprites
		for(int i=0; i<levelButtons.Length; i++) {
			levelButtons[i].gameObject.SetActiveRecursively(true);
			if(i <= lastEnabledLevel) {
				levelButtons[i].target.spriteName = spriteName_button_normal;
				levelButtons[i].normalSprite = spriteName_button_normal;
				levelButtons[i].hoverSprite = spriteName_button_normal;
				levelButtons[i].pressedSprite = spriteName_button_selected;
				levelButtons[i].GetComponentInChildren<UILabel>().enabled = true;
				levelButtons[i].collider.enabled = true;
			}else{
				levelButtons[i].target.spriteName = spriteName_button_locked;
				levelButtons[i].normalSprite = spriteName_button_locked;
				levelButtons[i].hoverSprite = spriteName_button_locked;
				levelButtons[i].pressedSprite = spriteName_button_locked_pressed;
				levelButtons[i].GetComponentInChildren<UILabel>().enabled = false;
				levelButtons[i].collider.enabled = false;
				SpriteList sprites = levelButtons[i].GetComponent<SpriteList>();
				for(int j=0; j<sprites.list.Length; j++) {
					sprites.list[j].alpha = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// The card argument is stored only when enabling. Disabling keeps the previous
	/// unlockAllCitiesCard.
	/// </summary>
	public void SetUnlockAllCities(bool enable, UnlockAllTemplate card) {
		if(enable) {
			unlockAllCities.SetActiveRecursively(true);
			standardUI.SetActiveRecursively(false);
			wantedEnemy.enabled = false;
			unlockAllCitiesCard = card;
			
		}else{
			unlockAllCities.SetActiveRecursively(false);
			// standardUI is reactivated only when it is inactive.
			if(!standardUI.active) standardUI.SetActiveRecursively(true);
			wantedEnemy.enabled = true;
		}
	}
	
	/// <summary>
	/// Reselects the current world card before starting the package purchase.
	/// </summary>
	public void OnUnlockAllCities() {
		if(card != null) {
			card.SelectWorld();
		}
		if(unlockAllCitiesCard != null) {
			unlockAllCitiesCard.BuyPackage();
		}
	}
	
	void UpdatePrice(IAPProduct product)
	{
		// update label with localized price
		unlockPrice.text = product.price;
	}
	
	public void SetProductID(string id)
	{
		productID = id;
	}
	
	/// <summary>
	/// The freemium path registers the selected card's game object, so MapBought runs on
	/// WorldCardTemplate. This requires card to be set.
	/// </summary>
	public void OnBuyWorld()
	{
		if(Constants.businessModel==Constants.BUSINESS_MODEL.FREEMIUM){
			IAP.instance.SetEventReceiver(card.gameObject, "MapBought", string.Empty);
			IAP.instance.BuyProduct(productID);
		}else{
			int selectedWorld = LevelManager.instance.selectedWorld;
			if(MainMenuEventReceiver.instance.storeManager.BuyWorld(LevelManager.instance.worldPrices[selectedWorld-1], selectedWorld)){
				OnWorldBought(LevelManager.instance.selectedWorld);
			}
		}
	}
	
	/// <summary>
	/// Refreshes the panel only when the bought world is the one currently selected.
	/// </summary>
	public void OnWorldBought(int world)
	{
		if(world == LevelManager.instance.selectedWorld) {
			SetEnabledLevel(GameKeys.GetWorldProgress(world));
		}
	}
}
