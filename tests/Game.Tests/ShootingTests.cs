/*
 * Drives a level through text commands given to Do, then checks what the shooting code left on
 * screen and in WeaponController. The first test is one play-through in order: aim, fire, a
 * headshot, the shotgun's area hit, a reload, then the held-fire and single-tap weapons. Each step
 * starts from the ammo and enemy state the step before left behind. The second test sets
 * WeaponController fields directly and checks the clip, reserve and spread rules.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShootingTests : LevelPlay
	{
		[Fact]
		public void AimFireHitReloadAndWeapons()
		{
			// Unlocking these before Open lets equipment slots 2 to 4 hold them later in the test.
			foreach (string weapon in new[] { "shotgun", "smg", "rifle" })
			{
				GameKeys.SetWeaponAvailable(weapon);
			}
			Open(1, 0);
			Transform marker = Find<Transform>("Aim/Marker2");
			Assert.Contains("aimed at (180, 185)", Do("wait 2", "aim 180 105"));
			Assert.Equal(new Vector2(-300f, -135f), (Vector2)Find<Transform>("AimRoot/Aim").localPosition);
			Assert.True(marker.localPosition.x > 10f, "the spread opens when the aim moves");
			Do("wait 1");
			Assert.True(marker.localPosition.x < 3f, "the spread closes again");
			Do("tap ButtonFire", "wait 0.1");
			Assert.Equal("Accurate!", Text("HeadshotEffect/Accurate"));
			Assert.Equal("+10", Text("HeadshotEffect/Points"));
			// Each shot takes one round from both ammo labels: 7 after this shot, 6 after the
			// next.
			Assert.Equal("7", Text("Aim/LabelAmmo"));
			Assert.Equal("7", Text("LabelAmmoHUD"));
			Assert.Equal(0.5f, Bar("Regular2/ShootProgressBar/LifeBar"));
			// Here "key A" fires: the next checks show a second hit and one round fewer.
			Do("wait 0.6", "aim 180 138", "wait 1", "key A", "wait 0.6");
			Assert.Equal("Headshot!", Text("HeadshotEffect/Accurate"));
			Assert.Equal("+50", Text("HeadshotEffect/Points"));
			Assert.Equal("6", Text("LabelAmmoHUD"));
			Assert.Equal(0.67f, Bar("EnemyProgressBar"), 2);
			Assert.Contains("aimed at (180, 218)", Do("key X", "aim 100 100", "key X"));

			// Shotgun: a shot beside the enemy misses it but its area reaches it.
			Do("tap ButtonEquipment", "tap WeaponSlot2", "tap ButtonCloseEquipment");
			// Switching to the shotgun shows its own count of 5.
			Assert.Equal("5", Text("LabelAmmoHUD"));
			Do("aim 535 93", "tap ButtonFire", "wait 0.6");
			Assert.Equal("4", Text("LabelAmmoHUD"));
			// The shot at (535, 93) lands beside Regular1, so only area damage can lower its bar
			// below full.
			Assert.True(Bar("Regular1/ShootProgressBar/LifeBar") < 1f, "area damage");
			Do("tap ButtonReload", "wait 0.5");
			Assert.True(Active("ReloadProgress"));
			// Half a second into the reload, the fill sits strictly between empty and full. After
			// 1.2 more seconds the bar is hidden and the clip is back to 5.
			float fill = Find<UIFilledSprite>("ReloadProgress/Fill").fillAmount;
			Assert.InRange(fill, 0.1f, 0.9f);
			Do("wait 1.2");
			Assert.False(Active("ReloadProgress"));
			Assert.Equal("5", Text("LabelAmmoHUD"));

			Do("tap ButtonEquipment", "tap WeaponSlot3", "tap ButtonCloseEquipment", "press ButtonFire", "wait 0.5", "release ButtonFire");
			// Holding fire for half a second with slot 3 leaves 24. The count stays there once the
			// button is released.
			Assert.Equal("24", Text("LabelAmmoHUD"));
			Do("wait 0.5");
			Assert.Equal("24", Text("LabelAmmoHUD"));
			Do("tap ButtonEquipment", "tap WeaponSlot4", "tap ButtonCloseEquipment", "wait 0.5", "tap ButtonFire", "wait 0.3");
			// With the slot-4 weapon, a single tap takes the count to 12.
			Assert.Equal("12", Text("LabelAmmoHUD"));
			NoErrors();
		}

		[Fact]
		public void AmmoReloadAndPrecisionRules()
		{
			Open(1, 0);
			WeaponController w = GameManager.instance.weapon;
			// With 5 in reserve and 1 in the clip, spending the last round returns true and starts
			// a reload. During the reload, SpendAmmo refuses.
			w.currentTotalAmmo = 5;
			w.currentCartridgeAmmo = 1;
			Assert.True(w.SpendAmmo());
			Assert.True(w.reloading, "an emptied clip reloads itself");
			Assert.False(w.SpendAmmo());
			Do("wait 1.1");
			Assert.Equal("5", Text("LabelAmmoHUD"));
			// With the reserve emptied after the reload, two "key A" presses take the clip only
			// from 5 to 4, and the no-ammo label turns on.
			w.currentTotalAmmo = 0;
			Do("key A", "key A");
			Assert.Equal("4", Text("LabelAmmoHUD"));
			Assert.True(Find<UILabel>("Aim/LabelNoAmmo").enabled);
			// With no reserve, spending the last round starts no reload, and the next SpendAmmo
			// returns false.
			w.currentCartridgeAmmo = 1;
			Assert.True(w.SpendAmmo());
			Assert.False(w.reloading, "no reserve, no reload");
			Assert.False(w.SpendAmmo());
			// SetAmmo(20) puts 20 in the reserve and fills the clip to 8.
			w.SetAmmo(20);
			Assert.Equal(new Vector2(20f, 8f), new Vector2(w.currentTotalAmmo, w.currentCartridgeAmmo));
			Assert.Equal("8", Text("LabelAmmoHUD"));
			// A precision of 50 on x opens marker 2 to between 18 and 20, while marker 3 stays at
			// 2 on y. Two seconds later marker 2 has closed back to 2.
			w.SetPrecision(new Vector2(50f, 0f));
			Assert.InRange(Find<Transform>("Aim/Marker2").localPosition.x, 18f, 20f);
			Assert.Equal(2f, Find<Transform>("Aim/Marker3").localPosition.y);
			Do("wait 2");
			Assert.Equal(2f, Find<Transform>("Aim/Marker2").localPosition.x, 1);
		}
	}
}
