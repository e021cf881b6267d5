/*
 * Checks the weapon and item stores from the menu: prices, locks, selection, stat and item
 * upgrades, the get-cash popup when cash is short, and the in-app offers. Menu takes the starting
 * cash followed by commands. StoreStandIn is given products and a pays flag. Where pays is left
 * unset, taps on offers grant nothing. Where it is set, the offers unlock their contents and
 * remove their cards. Cash carries through each test from tap to tap, so every price check depends
 * on the taps before it.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StoreTests : MenuPlay
	{
		[Fact]
		public void WeaponStore()
		{
			// Starting at 2000 cash, the shotgun at 1500 is affordable but the third card's
			// upgrade is not.
			Menu(2000, "tap ButtonNextPanel");
			Assert.Equal("Shotgun", Text("WeaponCard2/Name"));
			Assert.Equal("1500", Text("WeaponCard2/ButtonUpgrade/Price"));
			Assert.True(Find<UISprite>("WeaponCard2/Locked").enabled);
			Do("tap WeaponCard3/ButtonUpgrade");
			// Tapping the unaffordable upgrade opens PopupGetCash and leaves the smg locked.
			Assert.True(Active("PopupGetCash"), "no get-cash popup when short");
			Assert.False(GameKeys.GetWeaponAvailable("smg"));

			// Buying the shotgun leaves 2000 - 1500 = 500 cash, hides its lock and price, and
			// selects it. The selected index is the card number minus one: 1 for WeaponCard2, 0
			// for WeaponCard1.
			Do("tap ButtonClose", "tap WeaponCard2/ButtonUpgrade");
			Assert.True(GameKeys.GetWeaponAvailable("shotgun"));
			Assert.Equal("500", Text("CashLabel"));
			Assert.False(Find<UISprite>("WeaponCard2/Locked").enabled);
			Assert.False(Find<UILabel>("WeaponCard2/ButtonUpgrade/Price").enabled);
			Assert.Equal(1, GameKeys.GetSelectedWeapon());
			Assert.True(Find<UISlicedSprite>("WeaponCard2/Selected").enabled);
			Do("tap WeaponCard1/ButtonSelect");
			Assert.Equal(0, GameKeys.GetSelectedWeapon());
			Assert.False(Find<UISlicedSprite>("WeaponCard2/Selected").enabled);

			// The pistol's stat 3 is damage, priced at 100. Buying it sets the level to 1, leaves
			// 500 - 100 = 400 cash and raises the next price to 200.
			Do("tap WeaponCard1/ButtonUpgrade");
			Assert.True(Active("WeaponCard1/Upgrade"));
			Assert.Equal("100", Text("ButtonStat3/Price"));
			Assert.Equal(Color.white, Find<UISprite>("WeaponCard1/Upgrade/ButtonStat0/Levels/Level1").color);
			Do("tap WeaponCard1/Upgrade/ButtonStat3");
			Assert.Equal(1, GameKeys.GetWeaponLevelDamage("pistol"));
			Assert.Equal("400", Text("CashLabel"));
			Assert.Equal("200", Text("WeaponCard1/Upgrade/ButtonStat3/Price"));
			Assert.Equal(Color.white, Find<UISprite>("WeaponCard1/Upgrade/ButtonStat3/Levels/Level1").color);
			UISprite next = Find<UISprite>("WeaponCard1/Upgrade/ButtonStat3/Levels/Level2");
			Assert.Equal(Find<WeaponCardTemplate>("WeaponCard1").levelUpgradeSpriteName, next.spriteName);
			Assert.Equal(Color.white, next.color);
			// Stat 0's Level1 sprite was white before this purchase and is black after it.
			Assert.Equal(Color.black, Find<UISprite>("WeaponCard1/Upgrade/ButtonStat0/Levels/Level1").color);
			Do("tap WeaponCard1/Upgrade/ButtonFinish");
			Assert.False(Active("WeaponCard1/Upgrade"));

			// Without pays set, tapping the all-weapons offer leaves GetIAPAllWeapons false.
			Do("tap UnlockAllWeaponsCard/ButtonBuy");
			Assert.False(GameKeys.GetIAPAllWeapons(), "an unpaid offer unlocked the weapons");
			NoErrors();
		}

		[Fact]
		public void WeaponStatsStopAtTenAndOffersPay()
		{
			// Accuracy starts at 9. The two taps leave 500 of the 1500, accuracy stops at 10, and
			// the price then reads "Max".
			GameKeys.SetWeaponLevelAccuracy("pistol", 9, true);
			// With this product added and pays set, the all-weapons purchase goes through. It
			// unlocks weapons such as the rifle, removes the offer card and spends no cash.
			StoreStandIn.AddProduct(Constants.IAP_UNLOCK_ALL_WEAPONS, "All weapons", "$4.99");
			StoreStandIn.pays = true;
			Menu(1500, "tap ButtonNextPanel", "tap WeaponCard1/ButtonUpgrade", "tap WeaponCard1/Upgrade/ButtonStat2",
				"tap WeaponCard1/Upgrade/ButtonStat2");
			Assert.Equal(10, GameKeys.GetWeaponLevelAccuracy("pistol"));
			Assert.Equal(500, GameKeys.GetCash());
			Assert.Equal("Max", Text("WeaponCard1/Upgrade/ButtonStat2/Price"));

			Do("tap UnlockAllWeaponsCard/ButtonBuy");
			Assert.True(GameKeys.GetIAPAllWeapons());
			Assert.True(GameKeys.GetWeaponAvailable("rifle"));
			Assert.Null(Find<UnlockAllTemplate>("UnlockAllWeaponsCard"));
			Assert.Equal(500, GameKeys.GetCash());
			NoErrors();
		}

		// A premium build shows the weapon prices scaled once, however often the menu opens.
		[Fact]
		public void PremiumPricesScaleOnce()
		{
			// The premium model is set before Menu, and the shotgun's listed 1500 shows as 2250.
			// The command chain then leaves the weapon panel, pauses, quits and comes back to the
			// panel. The check requires 2250 again, and its message reports any other price seen.
			Constants.businessModel = Constants.BUSINESS_MODEL.PREMIUM;
			Menu(0, "tap ButtonNextPanel");
			Assert.Equal("2250", Text("WeaponCard2/ButtonUpgrade/Price"));
			Do("tap ButtonNextPanel", "tap ButtonNextPanel", "wait 0.5", "tap ButtonPause", "tap ButtonQuit", "tap ButtonNextPanel");
			Assert.True("2250" == Text("WeaponCard2/ButtonUpgrade/Price"), "the shotgun's price grew on a second menu visit to "
				+ Text("WeaponCard2/ButtonUpgrade/Price") + " (WeaponCardTemplate.SetupCard scales the loaded prefab's prices again)");
		}

		[Fact]
		public void ItemStore()
		{
			// Two ToItems steps reach the item store with 1000 cash. One body armor at 300 leaves
			// 700.
			Menu(1000, ToItems, ToItems);
			Assert.Equal("Body Armor", Text("ItemCard1/Title"));
			Assert.Equal("300", Text("ItemCard1/ButtonBuy/Price"));
			Assert.False(Active("ItemCard2/ButtonUpgrade"));
			Do("tap ItemCard1/ButtonBuy");
			Assert.Equal("1", Text("ItemCard1/Amount"));
			Assert.Equal("700", Text("CashLabel"));

			// The armor upgrade confirms for 300, taking cash from 700 to 400. The next upgrade
			// costs 600, more than the 400 left, so the second confirm opens PopupGetCash and the
			// level stays 1.
			Do("tap ItemCard1/ButtonUpgrade");
			Assert.True(Active("ItemCard1/Upgrade"));
			Do("tap ItemCard1/Upgrade/ButtonConfirm");
			Assert.Equal(1, GameKeys.GetItemLevel("armor_1"));
			Assert.Equal("400", Text("CashLabel"));
			Assert.Equal("600", Text("ItemCard1/ButtonUpgrade/Price"));
			Do("tap ItemCard1/ButtonUpgrade", "tap ItemCard1/Upgrade/ButtonConfirm");
			Assert.True(Active("PopupGetCash"), "no get-cash popup when short");
			Assert.Equal(1, GameKeys.GetItemLevel("armor_1"));
			Do("tap ButtonClose");
			Assert.False(Active("PopupGetCash"));

			// The cash tab and the items tab replace each other. Without pays, the cash pack,
			// battlefield pack and starter pack taps change neither the cash, the medkit count nor
			// the shotgun lock.
			Do("tap TabCash");
			Assert.True(Active("CashTab"));
			Assert.False(Active("ItemsTab"));
			Do("tap CashPack2/ButtonBuy", "tap TabItems");
			Assert.False(Active("CashTab"));
			Assert.Equal("Battlefield pack", Text("BattlefieldPack/title"));
			Do("tap BattlefieldPack/ButtonBuy", "tap StarterPack/ButtonBuy");
			Assert.True(Active("ItemsTab"));
			Assert.Equal("400", Text("CashLabel"));
			Assert.Equal(0, GameKeys.GetItemAmount("medkit_1"));
			Assert.False(GameKeys.GetWeaponAvailable("shotgun"), "an unpaid starter pack gave the shotgun");
			NoErrors();
		}

		[Fact]
		public void PaidBundlesGrantTheirItems()
		{
			// With both bundles paid, the checks fix their combined contents: 6 medkits, 6 and 13
			// of two grenade kinds, and the shotgun with 10 ammo. The starter pack's card is then
			// gone.
			StoreStandIn.AddProduct(Constants.IAP_BATTLEFIELD_PACK, "Battlefield", "$1.99");
			StoreStandIn.AddProduct(Constants.IAP_STARTER_PACK, "Starter", "$2.99");
			StoreStandIn.pays = true;
			Menu(0, ToItems, ToItems, "tap BattlefieldPack/ButtonBuy", "tap StarterPack/ButtonBuy");
			Assert.Equal(6, GameKeys.GetItemAmount("medkit_1"));
			Assert.Equal(6, GameKeys.GetItemAmount("grenade_2"));
			Assert.Equal(13, GameKeys.GetItemAmount("grenade_3"));
			Assert.True(GameKeys.GetWeaponAvailable("shotgun"));
			Assert.Equal(10, GameKeys.GetWeaponAmmo("shotgun"));
			Assert.True(GameKeys.GetIAPStarterPack());
			Assert.Null(Find<ItemPackageTemplate>("StarterPack"));
			// Back on the weapon panel, the shotgun card is unlocked. The medkit check that
			// follows reads ItemCard5 after returning to the items tab, and its message reports
			// the amount actually shown.
			Do("tap ButtonPreviousPanel");
			Assert.False(Find<UISprite>("WeaponCard2/Locked").enabled);
			NoErrors();
			Do("tap ButtonNextPanel", "tap TabItems");
			Assert.True("6" == Text("ItemCard5/Amount"), "the medkit card shows " + Text("ItemCard5/Amount") + " after the bundles: "
				+ "ItemPackageTemplate.ProductBought's UpdateAmount messages miss the cards of the hidden items tab");

			// The starter pack is sold once: a later menu visit leaves it out.
			Launch();
			Do("wait 0.1", ToItems, ToItems);
			Assert.Null(Find<ItemPackageTemplate>("StarterPack"));
			Assert.True(Active("BattlefieldPack"));
		}
	}
}
