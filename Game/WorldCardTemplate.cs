/*
 * A world-selection card. SetupCard reads the world's XML and caches, for each stage, its
 * difficulty, a recommended-weapon sprite name and a recommended-equipment icon name.
 * WorldInformationUI reads these arrays from the card when a level is chosen. SelectWorld passes
 * the world, its unlock state and its product id to the shared worldUI. In the freemium model
 * buying goes through the IAP service, with MapBought as the callback; otherwise it is a cash
 * purchase through the store manager.
 */
using UnityEngine;

using AnimationOrTween;

public class WorldCardTemplate : MonoBehaviour {
	
	public UILabel worldName;
	public UISprite worldImage;
	public UISlicedSprite spriteSelected;
	
	public int worldID;
	
	public int[] stageDifficulty;
	public string[] recommendedWeapons;
	public string[] recommendedEquipment;
	
	private string productID;
	
	/// <summary>
	/// worldID is 1-based, so it indexes worldIAPIDs and worldsXML at worldID-1.
	/// </summary>
	public void SetupCard (int worldID){
		this.worldID = worldID;
		Localization Loc = Localization.instance;
		
		worldName.gameObject.GetComponent<UILocalize>().key = "world"+worldID;
		worldImage.spriteName = Loc.Get("world"+worldID + "_spriteName");
		worldImage.MakePixelPerfect();
		
		productID = LevelManager.instance.worldIAPIDs[worldID-1];
		
		DataStructure.World world = WorldXmlReader.ReadXML(LevelManager.instance.worldsXML[worldID-1]);
		stageDifficulty = new int[world.stages.Length];
		recommendedWeapons = new string[world.stages.Length];
		recommendedEquipment = new string[world.stages.Length];
		// recommendedEquipment[i] stays null when no store item's id matches. When several match,
		// the last one wins.
		for (int i = 0; i < world.stages.Length; i++)
		{
			stageDifficulty[i] = world.stages[i].stageDifficulty;
			recommendedWeapons[i] = Loc.Get(world.stages[i].recommendedWeapon+"_spriteName");
			for(int j=0; j<MainMenuEventReceiver.instance.storeManager.itemList.Length; j++)
			{
				if(MainMenuEventReceiver.instance.storeManager.itemList[j].itemID == world.stages[i].recommendedEquipment)
				{
					recommendedEquipment[i] = MainMenuEventReceiver.instance.storeManager.itemList[j].itemIconName[0];
				}
			}
		}
	}
	
	public void Unselect() {
		spriteSelected.enabled = false;
	}
	
	public void SelectWorld() {
		MainMenuEventReceiver.instance.SelectWorld(worldID);
		MainMenuEventReceiver.instance.worldUI.OnSelectedWorld(worldID, this);
		// The stored progress is passed on as the index of the last open level.
		if(GameKeys.GetWorldEnabled(worldID) == 1 || GameKeys.GetIAPAllCities()){
			MainMenuEventReceiver.instance.worldUI.SetEnabledLevel(GameKeys.GetWorldProgress(worldID));
		}else{
			MainMenuEventReceiver.instance.worldUI.SetWorldLocked();
		}
		MainMenuEventReceiver.instance.worldUI.SetProductID(productID);
		spriteSelected.enabled = true;
	}
	
	public void AutoSelectLevel() {
		if(GameKeys.GetWorldEnabled(worldID) == 1) {
			int lastLevel = GameKeys.GetWorldProgress(worldID);
			MainMenuEventReceiver.instance.worldUI.SelectLevel(lastLevel);
		}
	}
	
	public void OnBuyWorld()
	{
		if(Constants.businessModel==Constants.BUSINESS_MODEL.FREEMIUM){
			// Registers this card's game object and the method name MapBought as the receiver of
			// the purchase result.
			IAP.instance.SetEventReceiver(gameObject, "MapBought", string.Empty);
			IAP.instance.BuyProduct(productID);
		}else{
			// On success the cash path refreshes LevelManager.selectedWorld rather than this
			// card's worldID.
			if(MainMenuEventReceiver.instance.storeManager.BuyWorld(LevelManager.instance.worldPrices[worldID-1], worldID)){
				MainMenuEventReceiver.instance.worldUI.OnWorldBought(LevelManager.instance.selectedWorld);
			}
		}
	}
	
	/// <summary>
	/// Records the world as bought at a price of 0 and refreshes the panel if this world is the
	/// selected one.
	/// </summary>
	public void MapBought()
	{
		MainMenuEventReceiver.instance.storeManager.BuyWorld(0, worldID);
		MainMenuEventReceiver.instance.worldUI.OnWorldBought(worldID);
	}
}
