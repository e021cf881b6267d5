/*
 * Plays world 1, level index 2, with one body armour and one revive stocked, and lets the enemies
 * wear the player down. Each offer must pause the game and use up its item when accepted, and with
 * nothing left the run ends in the get-cash popup and a failed mission with no stars. A second
 * test calls SetHealth and BuffArmor directly to pin clamping, armour absorption and the HUD bars.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HealthTests : LevelPlay
	{
		[Fact]
		public void ArmourOfferDeathReviveAndFail()
		{
			Open(1, 2, "armor_1", "1", "revive_1", "1");
			Assert.Equal("Equip body armor for this mission?", Text("ItemOffer/Question"));
			Assert.Equal(0f, Time.timeScale);
			Do("tap ButtonAccept");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0.1f, Bar("ArmorBar"), 3);
			Assert.Equal(0, GameKeys.GetItemAmount("armor_1"));
			Do("wait 8");
			Assert.Equal(0.05f, Bar("ArmorBar"), 3);
			Assert.Equal(1f, Bar("HealthBar"));
			Do("wait 8");
			Assert.Equal(0.6f, Bar("HealthBar"), 3);
			Assert.Equal(0.32f, Find<UISprite>("HUD/BloodBorder").alpha, 3);
			Do("wait 15");
			Assert.Equal("You are down! Use a revive?", Text("ItemOffer/Question"));
			Assert.Equal(0f, Time.timeScale);
			Do("tap ButtonAccept");
			Assert.Equal(1f, Bar("HealthBar"));
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0, GameKeys.GetItemAmount("revive_1"));
			Do("wait 30", "tap ButtonAccept");
			Assert.True(Active("PopupGetCash"), "no revive and no cash: the get-cash popup");
			Do("tap ButtonClose", "tap ButtonDecline");
			Assert.Equal("Mission failed", Text("Results/Title"));
			Assert.Equal(0, GameKeys.GetLevelStars(1, 2));
			NoErrors();
		}

		[Fact]
		public void ArmourAbsorbsDamage()
		{
			Launch();
			PlayerController player = GameManager.instance.playerController;
			// Launch on fresh preferences opens the gameplay tutorial; there health drops from 100
			// to 40, then is expected to stay at 40 after a −50 and a +20.
			player.SetHealth(-60f);
			Assert.Equal(40f, player.curHealth);
			player.SetHealth(-50f);
			player.SetHealth(20f);
			Assert.Equal(40f, player.curHealth);

			Open(1, 0);
			player = GameManager.instance.playerController;
			player.BuffArmor(30f);
			// With 30 armour, a 10-point hit comes out of armour only: 30 − 10 = 20, health stays
			// 100. The next 50-point hit takes the last 20 of armour and 30 from health: 100 − 30
			// = 70, shown as a 0.7 bar.
			player.SetHealth(-10f);
			Assert.Equal(new Vector2(100f, 20f), new Vector2(player.curHealth, player.armor));
			player.SetHealth(-50f);
			Assert.Equal(new Vector2(70f, 0f), new Vector2(player.curHealth, player.armor));
			Assert.Equal(0.7f, Bar("HealthBar"), 3);
			Assert.Equal(0f, Bar("ArmorBar"));
			Assert.Equal(0.24f, Find<UISprite>("HUD/BloodBorder").alpha, 3);
			// Healing is capped at 100, and a hit reaching 0 opens the revive offer instead of
			// going below zero.
			player.SetHealth(50f);
			Assert.Equal(100f, player.curHealth);
			player.SetHealth(-100f);
			Assert.Equal(0f, player.curHealth);
			Assert.True(Active("HUD/ItemOffer"), "reaching 0 health opens the revive offer");
		}
	}
}
