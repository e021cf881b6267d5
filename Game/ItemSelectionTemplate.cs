/*
 * Shows one selectable item or weapon slot. SetUp fills the title, level icon and amount, and
 * locks weapons that are not yet available. OnClick forwards itemIndex to GameManager using the
 * method name in methodToInvoke, and SetSelected swaps the highlight sprite.
 */
using UnityEngine;

public class ItemSelectionTemplate : MonoBehaviour {
	
	public UISprite itemIcon;
	public UILabel itemTitle;
	public UILabel itemAmount;
	public string methodToInvoke;
	public int itemIndex;
	public UISlicedSprite selectionSprite;
	public string selectedSpriteName;
	public string unselectedSpriteName;
	
	public bool isWeapon;
	
	private bool disableSelection;
	
	public UISprite lockedSprite;
	
	private ItemInformation itemInfo;
	
	public void SetUp (ItemInformation item, int index) {
		itemIndex = index;
		itemInfo = item;
		Localization localization = Localization.instance;
		itemTitle.text = localization.Get(itemInfo.itemID);
			int level = GameKeys.GetItemLevel(itemInfo.itemID);
			itemIcon.spriteName = itemInfo.itemIconName[level];
			itemIcon.MakePixelPerfect();
		UpdateAmount();
		
		if(isWeapon) {
			// Weapons are looked up by index in GameConstants.WeaponIDsPrefabs, so itemIndex must
			// follow that order. A locked slot ignores both clicks and selection changes.
			if(!GameKeys.GetWeaponAvailable(GameConstants.WeaponIDsPrefabs[itemIndex].Key)) {
				lockedSprite.enabled = true;
				disableSelection = true;
			}
			else {
				lockedSprite.enabled = false;
			}
		}
	}

	public void UpdateAmount () {
		if(isWeapon) { return; }
		
		itemAmount.text = GameKeys.GetItemAmount(itemInfo.itemID).ToString();
	}
	
	public void OnClick() {
		if(disableSelection) { return; }
		
		GameManager.instance.SendMessage(methodToInvoke, itemIndex, SendMessageOptions.DontRequireReceiver);
	}
	
	public void SetSelected(bool selected) {
		if(disableSelection) { return; }
		
		if(selected) {
			selectionSprite.spriteName = selectedSpriteName;
		}
		else {
			selectionSprite.spriteName = unselectedSpriteName;
		}
		
		UpdateAmount();
	}
}
