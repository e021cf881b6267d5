/*
 * Builds two scrollable store grids, one from the inspector-assigned item list and one from the
 * constant weapon table, and keeps their selection highlights and amount labels current. Awake
 * creates one template child per entry and links each child to its grid's draggable camera.
 * UpdateSelection and UpdateValues then walk the arrays those children were stored in. AutoSelect
 * picks the item with the largest owned amount.
 */
using UnityEngine;

public class EquipmentSelectionManager : MonoBehaviour 
{
	public UIGrid itemStoreGrid;
	public UIDraggableCamera itemStoreDraggableCamera;
	public ItemSelectionTemplate itemTemplate;
	public ItemInformation[] itemList;

	public UIGrid weaponStoreGrid;
	public UIDraggableCamera weaponStoreDraggableCamera;
	public ItemSelectionTemplate weaponTemplate;

	private ItemSelectionTemplate[] itemSelection;
	private ItemSelectionTemplate[] weaponSelection;

	void Awake()
	{
		StartStore();
	}
	
	public void AutoSelect()
	{
		// Searching starts from the first item, so itemList must be non-empty; ties keep the
		// earlier index, so amounts {2, 5, 5} select index 1.
		int maxIndex = 0;
        int maxAmount = GameKeys.GetItemAmount(itemList[0].itemID);
		
		for (int i = 1; i < itemList.Length; i++)
		{
			int amount = GameKeys.GetItemAmount(itemList[i].itemID);
			
			if (amount > maxAmount)
			{
				maxAmount = amount;
				maxIndex = i;
			}
		}
		
		// When no item has an amount above zero, nothing is selected.
		if (maxAmount > 0)
		{
			GameManager.instance.SelectItem(maxIndex);
		}
	}

	private void StartStore()
	{
		// A grid is built only when both its grid and its camera are assigned; otherwise its
		// selection array stays null.
		if (itemStoreGrid != null && itemStoreDraggableCamera != null)
		{
			itemSelection = new ItemSelectionTemplate[itemList.Length];
			for (int i = 0; i < itemList.Length; i++)
			{
				GameObject itemSelectionChild = NGUITools.AddChild(itemStoreGrid.gameObject, itemTemplate.gameObject);
				itemSelection[i] = itemSelectionChild.GetComponent<ItemSelectionTemplate>();
				itemSelection[i].SetUp(itemList[i], i);
				
				itemSelectionChild.GetComponent<UIDragCamera>().draggableCamera = itemStoreDraggableCamera;
			}
			// Lays out the children that were just added.
			itemStoreGrid.Reposition();
		}
		
		if (weaponStoreGrid != null && weaponStoreDraggableCamera != null)
		{
			weaponSelection = new ItemSelectionTemplate[GameConstants.WeaponIDsPrefabs.Length];
			Localization localization = Localization.instance;
			for (int i = 0; i < GameConstants.WeaponIDsPrefabs.Length; i++)
			{
				GameObject weaponSelectionChild = NGUITools.AddChild(weaponStoreGrid.gameObject, weaponTemplate.gameObject);
				
				// Weapon entries have no inspector ItemInformation, so one is created on the
				// child, with its ID taken from the weapon table key and its icon name from the
				// localization key ID + "_spriteName".
				ItemInformation info = weaponSelectionChild.AddComponent<ItemInformation>();
				info.itemID = GameConstants.WeaponIDsPrefabs[i].Key;
				info.itemIconName[0] = localization.Get(info.itemID + "_spriteName");

				weaponSelection[i] = weaponSelectionChild.GetComponent<ItemSelectionTemplate>();
				weaponSelection[i].SetUp(info, i);
				
				weaponSelectionChild.GetComponent<UIDragCamera>().draggableCamera = weaponStoreDraggableCamera;
			}
			weaponStoreGrid.Reposition();
		}
	}
	
	/// <summary>
	/// Indices follow the build order; an index outside the range, such as -1, deselects every
	/// entry in that grid.
	/// </summary>
	public void UpdateSelection(int weapon, int item)
	{
		for (int i = 0; i < weaponSelection.Length; i++)
		{
			if (i != weapon)
			{
				weaponSelection[i].SetSelected(false);
			}
			else
			{
				weaponSelection[i].SetSelected(true);
			}
		}
		
		for (int i = 0; i < itemSelection.Length; i++)
		{
			if (i != item)
			{
				itemSelection[i].SetSelected(false);
			}
			else
			{
				itemSelection[i].SetSelected(true);
			}
		}
	}
	
	/// <summary>
	/// Refreshes the displayed amount on each entry in both grids.
	/// </summary>
	public void UpdateValues()
	{
		for (int i = 0; i < weaponSelection.Length; i++)
		{
			weaponSelection[i].UpdateAmount();
		}
		
		for (int i = 0; i < itemSelection.Length; i++)
		{
			itemSelection[i].UpdateAmount();
		}
	}
}
