/*
 * Checks that menu purchases are written to saved preferences under their keys and read back on
 * the next launch. It also pins GameKeys' write rules: scores and stars only rise, world 1 stays
 * enabled, progress is capped and hidden for locked worlds, and amounts add or overwrite. A stored
 * 2 reads as an available weapon but not as the bought all-weapons offer.
 */
using Xunit;

namespace Game.Tests
{
	public class ProgressTests : MenuPlay
	{
		[Fact]
		public void MenuPurchasesAreSavedAndReadOnTheNextRun()
		{
			Menu(3000, "tap ButtonNextPanel", "tap WeaponCard1/ButtonUpgrade", "tap WeaponCard1/Upgrade/ButtonStat3",
				"tap WeaponCard1/Upgrade/ButtonStat3", "tap WeaponCard1/Upgrade/ButtonFinish", "tap WeaponCard2/ButtonUpgrade", ToItems,
				"tap ItemCard1/ButtonBuy", "tap ItemCard1/ButtonUpgrade", "tap ItemCard1/Upgrade/ButtonConfirm",
				"tap ItemCard5/ButtonBuy", "tap ItemCard5/ButtonBuy");
			// The prefs command prints one "name = value" per line; matching with the trailing
			// newline stops "_item_medkit_1 = 2" from also matching a longer value such as 20.
			string prefs = Do("prefs");
			foreach (string saved in new[] { "_cash_ = 300", "_weapon_level_damage_pistol = 2", "_weapon_available_shotgun = 1",
				"_weapon_selected_ = 1", "_item_armor_1 = 1", "_item_level_armor_1 = 1", "_item_medkit_1 = 2" })
			{
				Assert.Contains(saved + "\n", prefs);
			}

			LaunchMenu();
			Do("wait 0.1");
			Assert.Equal("300", Text("CashLabel"));
			Do("tap ButtonNextPanel");
			Assert.True(Find<UISlicedSprite>("WeaponCard2/Selected").enabled);
			Assert.False(Find<UISprite>("WeaponCard2/Locked").enabled);
			Do("tap WeaponCard1/ButtonUpgrade");
			// Damage was saved at level 2 (stat 3), so its next step is priced 300, and the bought
			// armour's next upgrade 600, both read back from the saved levels.
			Assert.Equal("300", Text("WeaponCard1/Upgrade/ButtonStat3/Price"));
			Do(ToItems);
			Assert.Equal("2", Text("ItemCard5/Amount"));
			Assert.Equal("600", Text("ItemCard1/ButtonUpgrade/Price"));
			NoErrors();
		}

		[Fact]
		public void OnlyHigherCapsAndWorldOne()
		{
			// Score setters return true only for a strictly higher value; equal or lower is
			// ignored and the old value kept. Stars keep the higher value the same way.
			Assert.True(GameKeys.SetTotalScore(500));
			Assert.False(GameKeys.SetTotalScore(500));
			Assert.False(GameKeys.SetTotalScore(400));
			Assert.Equal(500, GameKeys.GetTotalScore());
			Assert.True(GameKeys.SetLevelScore(2, 3, 700));
			Assert.False(GameKeys.SetLevelScore(2, 3, 600));
			Assert.Equal(700, GameKeys.GetLevelScore(2, 3));
			Assert.Equal(0, GameKeys.GetLevelScore(2, 4));
			GameKeys.SetLevelStars(2, 3, 2);
			GameKeys.SetLevelStars(2, 3, 1);
			Assert.Equal(2, GameKeys.GetLevelStars(2, 3));

			// World 1 stays enabled even when disabled, and a progress of 12 is stored as 9.
			Assert.Equal(1, GameKeys.GetWorldEnabled(1));
			GameKeys.SetWorldEnabled(1, false);
			Assert.Equal(1, GameKeys.GetWorldEnabled(1));
			GameKeys.SetWorldProgress(1, 12, true);
			Assert.Equal(9, GameKeys.GetWorldProgress(1));

			// Progress written for a locked world reads 0 until the world is enabled, when the
			// saved 4 appears. Without the overwrite flag progress only rises, so 3 is ignored;
			// with it, 3 replaces 4. Disabling the world hides it again.
			Assert.Equal(0, GameKeys.GetWorldEnabled(2));
			GameKeys.SetWorldProgress(2, 4, false);
			Assert.Equal(0, GameKeys.GetWorldProgress(2));
			GameKeys.SetWorldEnabled(2);
			Assert.Equal(4, GameKeys.GetWorldProgress(2));
			GameKeys.SetWorldProgress(2, 3, false);
			Assert.Equal(4, GameKeys.GetWorldProgress(2));
			GameKeys.SetWorldProgress(2, 3, true);
			Assert.Equal(3, GameKeys.GetWorldProgress(2));
			GameKeys.SetWorldEnabled(2, false);
			Assert.Equal(0, GameKeys.GetWorldProgress(2));
		}

		[Fact]
		public void AddOrOverwriteStatIndicesAndFlags()
		{
			// The flag false adds (2 + 3 = 5) and true overwrites. Two ranking steps of 1 from the
			// start give 3. Weapon stats share index-addressed keys: damage is stat 3 (1 + 1 = 2),
			// clip size is stat 1 (overwritten to 4), and accuracy stays 0.
			GameKeys.SetItemAmount("medkit_1", 2, false);
			GameKeys.SetItemAmount("medkit_1", 3, false);
			Assert.Equal(5, GameKeys.GetItemAmount("medkit_1"));
			GameKeys.SetItemAmount("medkit_1", 1, true);
			Assert.Equal(1, GameKeys.GetItemAmount("medkit_1"));
			GameKeys.SetRankingLevel(1);
			GameKeys.SetRankingLevel(1);
			Assert.Equal(3, GameKeys.GetRankingLevel());
			GameKeys.SetWeaponLevelDamage("rifle", 1, false);
			GameKeys.SetWeaponStatLevel(3, "rifle", 1, false);
			GameKeys.SetWeaponLevelClipSize("rifle", 4, true);
			Assert.Equal(2, GameKeys.GetWeaponStatLevel(3, "rifle"));
			Assert.Equal(4, GameKeys.GetWeaponStatLevel(1, "rifle"));
			Assert.Equal(0, GameKeys.GetWeaponLevelAccuracy("rifle"));

			UnityEngine.PlayerPrefs.SetInt(GameKeys.WEAPON_AVAILABLE_KEY + "rifle", 2);
			UnityEngine.PlayerPrefs.SetInt(GameKeys.IAP_ALL_WEAPONS_KEY, 2);
			Assert.True(GameKeys.GetWeaponAvailable("rifle"));
			Assert.False(GameKeys.GetIAPAllWeapons());
		}
	}
}
