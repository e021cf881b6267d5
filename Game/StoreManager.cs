using UnityEngine;

/// <summary>
/// The main menu's cash store: the item cards, the cash label and every purchase made with cash.
/// </summary>
public class StoreManager : MonoBehaviour
{
	public static StoreManager instance;

	// Body armour first, then a grenade, then the rest (the menu tutorial reads the first four cards).
	public ItemInformation[] itemList;
	public UIGrid itemStoreGrid;
	public ItemCardTemplate itemCardTemplate;
	public UILabel cashLabel;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		for (int i = 0; i < itemList.Length; i++)
		{
			GameObject card = NGUITools.AddChild(itemStoreGrid.gameObject, itemCardTemplate.gameObject);
			card.GetComponent<ItemCardTemplate>().SetUp(itemList[i]);
		}
		itemStoreGrid.Reposition();
		UpdateCashLabel();

		// The starter pack, beside the item cards, is sold once.
		if (GameKeys.GetIAPStarterPack())
		{
			foreach (ItemPackageTemplate bundle in itemStoreGrid.transform.parent.GetComponentsInChildren<ItemPackageTemplate>(true))
			{
				if (bundle.packageKind == ItemPackageTemplate.KIND.STARTER)
				{
					Destroy(bundle.gameObject);
				}
			}
		}
	}

	public void UpdateCashLabel()
	{
		cashLabel.text = GameKeys.GetCash().ToString();
	}

	/// <summary>
	/// Short of cash, the get-cash popup is shown.
	/// </summary>
	public bool CheckEnoughCash(int price)
	{
		if (GameKeys.GetCash() >= price)
		{
			return true;
		}
		PopupGetCash.instance.Show();
		return false;
	}

	public void BuyItem(ItemInformation item, ItemCardTemplate card)
	{
		int price = StorePrice(item.price);
		if (!CheckEnoughCash(price))
		{
			return;
		}
		GameKeys.SetCash(-price, false);
		GameKeys.SetItemAmount(item.itemID, 1, false);

		if (Flurry.instance)
		{
			Flurry.instance.ClearData();
			Flurry.instance.AddData("Item", item.itemID);
			Flurry.instance.SendData(GameKeys.FLURRY_ITEM_SOFT_PURCHASE);
		}

		card.UpdateAmount();
		UpdateCashLabel();
	}

	/// <summary>
	/// Raises the item one level at upgradePrices[level]; at the last level nothing happens.
	/// </summary>
	public void UpgradeItem(ItemInformation item, ItemCardTemplate card)
	{
		int level = GameKeys.GetItemLevel(item.itemID);
		if (level >= item.upgradePrices.Length)
		{
			return;
		}
		int price = StorePrice(item.upgradePrices[level]);
		if (!CheckEnoughCash(price))
		{
			return;
		}
		GameKeys.SetCash(-price, false);
		GameKeys.SetItemLevel(item.itemID, 1, false);

		card.UpdateLevel();
		UpdateCashLabel();
	}

	public bool BuyWeapon(int price, WeaponCardTemplate card)
	{
		if (!CheckEnoughCash(price))
		{
			return false;
		}
		GameKeys.SetCash(-price, false);
		GameKeys.SetWeaponAvailable(GameConstants.WeaponIDsPrefabs[card.weaponIndex].Key);

		card.CheckWeaponAvailable();
		UpdateCashLabel();
		return true;
	}

	public bool BuyWorld(int price, int worldID)
	{
		if (!CheckEnoughCash(price))
		{
			return false;
		}
		GameKeys.SetCash(-price, false);
		GameKeys.SetWorldEnabled(worldID);

		UpdateCashLabel();
		return true;
	}

	/// <summary>
	/// The price as ItemCardTemplate shows it.
	/// </summary>
	private int StorePrice(int price)
	{
		if (Constants.businessModel == Constants.BUSINESS_MODEL.GACHA_FREEMIUM)
		{
			return (int)(price * GameConstants.StorePriceMultiplierPremium);
		}
		return price;
	}
}
