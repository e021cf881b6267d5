/*
 * Plays levels through the LevelPlay helpers to check equipment. It covers using items and
 * switching items and weapons from the equipment panel, and the health, armor and enemy bars after
 * each use. It also covers power-ups that appear over time and are collected by shooting them, and
 * how long an enemy's stun and smoke last.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EquipmentTests : LevelPlay
	{
		[Fact]
		public void SwitchWeaponUseItemsAndCollectPowerUps()
		{
			GameKeys.SetWeaponAvailable("smg");
			Open(1, 0, "armor_1", "1", "grenade_2", "2", "grenade_3", "1", "medkit_1", "1");
			Do("wait 0.2", "tap ButtonDecline", "wait 0.1");
			UISprite icon = Find<UISprite>("ButtonUseEquipment/Icon");
			Assert.Equal("grenade_2_icon", icon.spriteName);
			Assert.Equal("2", Text("ButtonUseEquipment/Amount"));
			Assert.Contains("Enemy_Regular1/Sprite at (480, -50)", Do("tap ButtonUseEquipment", "wait 1.5", "show"));
			Assert.Equal("1", Text("ButtonUseEquipment/Amount"));
			Assert.Equal(0.8f, Bar("Regular1/ShootProgressBar/LifeBar"), 3);

			// While the panel is open the time scale is 0, and it returns to 1 on close, so the
			// slot taps below happen with no play between them.
			Do("tap ButtonEquipment");
			Assert.Equal(0f, Time.timeScale);
			UISprite aim = Find<UISprite>("Aim/AimSprite");
			Do("tap WeaponSlot2");
			Assert.Equal("aim_pistol", aim.spriteName);
			Do("tap WeaponSlot3", "tap ItemSlot1", "tap ButtonCloseEquipment");
			Assert.Equal("aim_smg", aim.spriteName);
			Assert.Equal("30", Text("LabelAmmoHUD"));
			Assert.Equal("armor_1_icon", icon.spriteName);
			Assert.Equal(1f, Time.timeScale);
			Do("tap ButtonUseEquipment");
			Assert.Equal(0.1f, Bar("ArmorBar"), 3);
			Do("tap ButtonEquipment", "tap ItemSlot4", "tap ButtonCloseEquipment", "tap ButtonUseEquipment");
			// grenade_3 was opened with an amount of 1, so a single use leaves 0.
			Assert.Equal(0, GameKeys.GetItemAmount("grenade_3"));
			Do("tap ButtonEquipment", "tap ItemSlot5", "tap WeaponSlot1", "tap ButtonCloseEquipment");
			Do("aim 480 138", "wait 1", "tap ButtonFire", "aim 180 138", "wait 1", "tap ButtonFire");
			string shown = Do("wait 15", "show");
			Assert.Equal(0.9f, Bar("HealthBar"), 3);
			Do("tap ButtonUseEquipment");
			Assert.Equal(1f, Bar("HealthBar"));
			Assert.Contains("PowerUpAmmo at (860, 550)", shown);
			Do("aim 860 470", "wait 0.5", "tap ButtonFire", "wait 0.1");
			Assert.Equal("+16", Text("HeadshotEffect/Points"));
			Assert.False(Active("PowerUpAmmo"));
			Assert.Contains("PowerUpHealth at (860, 550)", Do("wait 10", "show"));
			Assert.Equal(0.8f, Bar("HealthBar"), 3);
			Do("tap ButtonFire", "wait 0.1");
			Assert.Equal(1f, Bar("HealthBar"));
			Assert.Equal("+25", Text("HeadshotEffect/Points"));
			Assert.Contains("PowerUpCash at (100, 550)", Do("wait 25", "show"));
			Do("aim 100 470", "wait 0.5", "tap ButtonFire", "wait 0.1");
			Assert.Equal("+50", Text("HeadshotEffect/Points"));
			NoErrors();
		}

		// The lone regular of world 1 stage 4 starts its 5 s shot countdown at 1.1 s and shoots at 6.1 s.
		[Fact]
		public void StunsRenewAndSmokeEndsWithTheEnemysLife()
		{
			Open(1, 3);
			EnemyController enemy = Find<EnemyController>("EnemyPool/Enemy_Regular");
			// Stuns land at 1.5 s and at 3.5 s. The renewed one lasts to 6.5 s, so no shot has hit
			// by 9.5 s, and one has hit by 11.5 s (health 0.9).
			Do("wait 1.5");
			enemy.Stun(3f);
			Do("wait 2");
			enemy.Stun(3f);
			Do("wait 6");
			Assert.True(1f == Bar("HealthBar"), "a stun renewed after 2 s ended 3 s after the first one");
			Do("wait 2");
			Assert.Equal(0.9f, Bar("HealthBar"), 3);

			Open(1, 3);
			enemy = Find<EnemyController>("EnemyPool/Enemy_Regular");
			Do("wait 1.5");
			enemy.Smoke(20f, 100f);
			enemy.SetHealth(-50f);
			Do("wait 0.6");
			// A spawn point not in use brings the enemy back at about 2.1 s. Assert.Same shows the
			// pool hands back the very object that was smoked in its last life, and by 8.6 s its
			// shot has hit.
			SpawnPointController point = System.Array.Find(WaveManager.instance.spawnPointDepth[0].spawnPoints, p => !p.beingUsed);
			Assert.Same(enemy, point.Spawn("Enemy_Regular"));
			Do("wait 6.5");
			Assert.True(0.9f == Bar("HealthBar"), "the smoke of the enemy's last life made its new life miss");
		}
	}
}
