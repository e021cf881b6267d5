/*
 * Supplies menu readers for the menu-facing tests and walks the main menu. It covers world cards
 * and level locks, buying worlds with cash or through store offers, and the captain's menu
 * tutorial step by step. Each test writes saved keys first, launches, then drives taps and checks
 * labels, saved keys and whether controls take taps.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Readers of what the player sees in the menu, shared by the menu, store, purchase, language and ad tests.
	public abstract class MenuPlay : Play
	{
		/// <summary>
		/// False both when nothing matches the path and when the shell gives a reason the object
		/// cannot be tapped.
		/// </summary>
		protected static bool Tappable(string path)
		{
			Transform t = Find<Transform>(path);
			return t != null && Host.Shell.WhyNotTappable(t.gameObject) == null;
		}

		// A later run straight into the menu with that much cash; the menu's Starts have run.
		protected void Menu(int cash, params string[] commands)
		{
			GameKeys.SetCash(cash, true);
			LaunchMenu();
			Do("wait 0.1");
			Do(commands);
		}

		/// <summary>
		/// One next-panel tap: from the world panel the first shows the weapons, the second the
		/// items, and a third starts the level.
		/// </summary>
		protected const string ToItems = "tap ButtonNextPanel";
	}

	public class MenuTests : MenuPlay
	{
		[Fact]
		public void WorldSelection()
		{
			// Progress 4 in world 1 opens level indices 0 to 4, so LevelButton5 is tappable and
			// LevelButton6 is not; stars 3 + 2 give the 5/30 shown.
			GameKeys.SetWorldProgress(1, 4, true);
			GameKeys.SetLevelStars(1, 0, 3);
			GameKeys.SetLevelStars(1, 1, 2);
			Menu(0);
			Assert.Equal("Rio 1", Text("WorldCard1/Name"));
			Assert.Equal("Colombia 2", Text("WorldCard6/Name"));
			Assert.Equal("5/30", Text("worldStars"));
			Assert.Equal("5", Text("StarsLabel"));
			Assert.True(Tappable("LevelButton5"));
			Assert.False(Tappable("LevelButton6"));

			Do("tap LevelButton5");
			Assert.Equal("Medium", Text("stageDifficulty"));
			Assert.Equal("shotgun_icon", Find<UISprite>("Recommendation/Weapon").spriteName);
			Assert.Equal("armor_1_icon", Find<UISprite>("Recommendation/Equipment").spriteName);

			// World 2 is locked: its card shows the lock text and price, no level can be picked,
			// and neither the next-panel tap nor the buy taps unlock it with no cash and no paying
			// store.
			Do("tap WorldCard2");
			Assert.Equal("Unlock Rio 2 to hunt Cobra.", Text("lockedDescription"));
			Assert.Equal("Buy", Text("ButtonBuyWorld/Price"));
			Assert.Equal("Medium", Text("stageDifficulty"));
			Assert.Equal("0/30", Text("worldStars"));
			Assert.False(Tappable("LevelButton1"));
			Do("tap ButtonNextPanel", "tap ButtonBuyWorld", "tap WorldCard2/ButtonBuy");
			Assert.False(Active("WeaponPanel"), "a locked world let the menu go on");
			Assert.Equal(0, GameKeys.GetWorldEnabled(2));

			// The unlock-all card replaces the world info with its offer, and tapping its button
			// while StoreStandIn.pays is unset must leave the all-cities flag off.
			Do("tap UnlockAllCitiesCard");
			Assert.True(Active("UnlockAllInfo"));
			Assert.False(Active("WorldInfo/Standard"));
			Do("tap ButtonUnlockAllCities");
			Assert.False(GameKeys.GetIAPAllCities(), "an unpaid offer unlocked the cities");

			// LevelButton2 is level index 1; three next-panel taps pass the weapon and item panels
			// into Gameplay with world 1 and that level kept as the selection.
			Do("tap WorldCard1", "tap LevelButton2", "tap ButtonNextPanel", "tap ButtonNextPanel", "tap ButtonNextPanel");
			Assert.Equal("Gameplay", Application.loadedLevelName);
			Assert.Equal(1, LevelManager.instance.selectedWorld);
			Assert.Equal(1, LevelManager.instance.selectedLevel);
			NoErrors();
		}

		[Fact]
		public void WorldsBoughtWithCashOrPaidOffers()
		{
			// Premium sells worlds for cash: 2000 is short of world 3's 2500 and brings up the
			// get-cash popup, while world 2 leaves 2000 − 1500 = 500.
			Constants.businessModel = Constants.BUSINESS_MODEL.PREMIUM;
			Menu(2000, "tap WorldCard3");
			Assert.Equal("2500", Text("ButtonBuyWorld/Price"));
			Do("tap ButtonBuyWorld");
			Assert.True(Active("PopupGetCash"), "no get-cash popup when short");
			Assert.Equal(0, GameKeys.GetWorldEnabled(3));
			Do("tap ButtonClose", "tap WorldCard2", "tap WorldCard2/ButtonBuy");
			Assert.Equal(1, GameKeys.GetWorldEnabled(2));
			Assert.Equal("500", Text("CashLabel"));
			Assert.True(Tappable("LevelButton1"));

			// Freemium sells worlds through the store: with products registered and pays set,
			// world 3 opens at no cash, and the unlock-all purchase removes its card and opens the
			// other worlds, checked here on world 6.
			Constants.businessModel = Constants.BUSINESS_MODEL.FREEMIUM;
			StoreStandIn.AddProduct(Constants.IAP_CITY_MEXICO, "Mexico", "$0.99");
			StoreStandIn.AddProduct(Constants.IAP_UNLOCK_ALL_CITIES, "All cities", "$4.99");
			StoreStandIn.pays = true;
			Menu(0, "tap WorldCard3", "tap ButtonBuyWorld");
			Assert.Equal(1, GameKeys.GetWorldEnabled(3));
			Assert.Equal("0", Text("CashLabel"));
			Assert.True(Tappable("LevelButton1"));
			Do("tap UnlockAllCitiesCard/ButtonBuy", "tap WorldCard6");
			Assert.True(GameKeys.GetIAPAllCities());
			Assert.Null(Find<UnlockAllTemplate>("UnlockAllCitiesCard"));
			Assert.True(Tappable("LevelButton1"));
			Do("tap ButtonNextPanel");
			Assert.True(Active("WeaponPanel"));
			NoErrors();
		}

		[Fact]
		public void MenuTutorialGuidesInOrder()
		{
			// Gameplay tutorial done but menu tutorial not, so Launch opens the menu with the
			// captain. Each balloon blocks taps elsewhere, and its continue button takes taps only
			// after a delay; 1.5 s is asserted, and the later steps wait 1.6.
			GameKeys.SetTutorialGameplayEnded();
			Launch();
			Do("wait 0.1");
			Assert.Equal("CHOOSE A CITY AND A STAGE TO PLAY.", Text("Captain/Text"));
			Assert.False(Tappable("ButtonContinue"), "continue before 1.5 s");
			Do("wait 1.5");
			Assert.True(Tappable("ButtonContinue"));
			Assert.False(Tappable("WorldCard2"), "the menu took a tap during a balloon");
			Do("tap ButtonContinue");
			Assert.True(Active("Tutorial/Arrow"));
			Assert.False(Tappable("ButtonNextPanel"));
			Assert.False(Tappable("ButtonPreviousPanel"));
			Do("tap LevelButton1");
			Assert.True(Tappable("ButtonNextPanel"));

			Do("tap ButtonNextPanel");
			Assert.Equal("THIS IS YOUR ARSENAL. LET'S MAKE YOUR PISTOL STRONGER.", Text("Captain/Text"));
			Do("wait 1.6", "tap ButtonContinue");
			Assert.Equal("HERE IS 1000 CASH TO GET YOU STARTED!", Text("Captain/Text"));
			Assert.Equal("1000", Text("CashLabel"));
			Do("wait 1.6", "tap ButtonContinue");
			Assert.Equal("TAP UPGRADE TO IMPROVE YOUR WEAPON.", Text("Captain/Text"));
			// The locked WeaponCard2 must not start a purchase; the two reloading-stat taps leave
			// pistol reloading at level 1 and cash at 1000 − 100 = 900, and next-panel stays
			// blocked until Finish.
			Do("wait 1.6", "tap ButtonContinue", "tap WeaponCard2/ButtonUpgrade");
			Assert.False(Active("PopupGetCash"), "a locked weapon card tried a purchase");
			Do("tap WeaponCard1/ButtonUpgrade", "tap WeaponCard1/Upgrade/ButtonStat0", "tap WeaponCard1/Upgrade/ButtonStat0");
			Assert.Equal(1, GameKeys.GetWeaponLevelReloading("pistol"));
			Assert.Equal("900", Text("CashLabel"));
			Assert.False(Tappable("ButtonNextPanel"));
			Do("tap WeaponCard1/Upgrade/ButtonFinish", "tap ButtonNextPanel");

			Assert.Equal("ITEMS HELP IN BATTLE. BUY SOME BODY ARMOR.", Text("Captain/Text"));
			Do("wait 1.6", "tap ButtonContinue");
			Assert.False(Tappable("TabCash"));
			// At each step only the named item is bought: armour ends at 1 although ItemCard1 is
			// tapped twice, no grenade is bought before its balloon, and armour plus grenade take
			// 900 down to 400.
			Do("tap ItemCard3/ButtonBuy", "tap ItemCard1/ButtonBuy");
			Assert.Equal(0, GameKeys.GetItemAmount("grenade_2"));
			Assert.Equal("NOW BUY A GRENADE.", Text("Captain/Text"));
			Do("wait 1.6", "tap ButtonContinue", "tap ItemCard1/ButtonBuy", "tap ItemCard2/ButtonBuy");
			Assert.Equal(1, GameKeys.GetItemAmount("armor_1"));
			Assert.Equal("400", Text("CashLabel"));
			Assert.Equal("GREAT! NOW GO KICK SOME BUTTS!", Text("Captain/Text"));
			Assert.Equal(1, GameKeys.GetTutorialMenuEnded());
			Do("wait 1.6", "tap ButtonContinue", "tap ButtonNextPanel");
			Assert.Equal("Gameplay", Application.loadedLevelName);

			// The next launch shows the closing balloon, marks the whole tutorial ended, and once
			// it is dismissed the world cards take taps again.
			Launch();
			Do("wait 0.2");
			Assert.Equal("YOU ARE READY. GOOD LUCK, SOLDIER!", Text("Captain/Text"));
			Assert.Equal(1, GameKeys.GetTutorialEnded());
			Do("wait 1.5", "tap ButtonContinue");
			Assert.False(Active("Tutorial/Captain"));
			Assert.True(Tappable("WorldCard2"));
			NoErrors();
		}
	}
}
