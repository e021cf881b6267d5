using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's tuning values and shared ids.
/// </summary>
public class GameConstants
{
	/// <summary>
	/// A rank-up reward: cash when rewardID is "cash", otherwise that many of the item rewardID.
	/// </summary>
	public class RankingReward
	{
		public string spriteName;
		public int amount;
		public string rewardID;

		public RankingReward(string rewardID, int amount)
		{
			this.rewardID = rewardID;
			this.amount = amount;
			spriteName = rewardID + "_icon";
		}
	}

	//
	// Weapons: id -> prefab name under Weapons/. Index 0 is the starting weapon, 1 the starter pack's.
	//
	public static readonly KeyValuePair<string, string>[] WeaponIDsPrefabs =
	{
		new KeyValuePair<string, string>("pistol", "Weapon_Pistol"),
		new KeyValuePair<string, string>("shotgun", "Weapon_Shotgun"),
		new KeyValuePair<string, string>("smg", "Weapon_SMG"),
		new KeyValuePair<string, string>("rifle", "Weapon_Rifle")
	};

	//
	// Screen and aim:
	//
	// UI reference height; Screen.height / UIScreenHeight scales HUD pieces to the device.
	public const float UIScreenHeight = 640f;
	// The aim sits this many pixels from the pointer, so the finger does not cover it.
	public static readonly Vector2 AimOffset = new Vector2(0f, 80f);
	// Aim moves by the pointer's movement instead of following it (toggled by the X key).
	public static bool RelativeAim = false;
	// Aim movement per event, in UI units, that costs no accuracy.
	public const float AccuracyLossTolerance = 5f;
	public const float EnemyScale = 1f;
	public const float EnvironmentScale = 1f;

	//
	// Score and cash:
	//
	public const int HeadShotPoints = 50;
	public const int AccurateShotPoints = 10;
	public const int CivilianPenalty = 100;
	public const int CivilianCash = 25;
	public const int PowerupCash = 50;
	public const float GoldMultiplierPremium = 1.5f;
	public const float StorePriceMultiplierPremium = 1.5f;
	// Enough for the menu tutorial's pistol upgrade, one armour and one grenade.
	public const int InitialCash = 1000;
	public const int InitialAmmo = 100;

	//
	// Feedback:
	//
	public const bool LifeBarFade = true;
	public const float LifeBarFadeDelay = 1f;
	public const float MaxOpacityBloodBorder = 0.8f;
	public const float DelayRedScreen = 0.1f;

	//
	// Power-ups:
	//
	// Seconds between power-up appearances during a level.
	public const float PowerUpSpawnDelay = 10f;
	// The ammo power-up appears once the weapon's total ammo drops below this.
	public const int LowAmmoThreshold = 30;

	//
	// Ranking: rank n is reached at RankingLimiar * n - 50 XP, so the first match (at least 20 XP)
	// reaches rank 2.
	//
	public const float RankingLimiar = 70f;
	public const int rankingLevelCap = 10;
	// Indexed by the rank held before the rank-up.
	public static readonly RankingReward[] rankingRewards =
	{
		new RankingReward("cash", 100),
		new RankingReward("cash", 200),
		new RankingReward("grenade_1", 2),
		new RankingReward("medkit_1", 2),
		new RankingReward("cash", 500),
		new RankingReward("grenade_2", 2),
		new RankingReward("armor_1", 1),
		new RankingReward("cash", 1000),
		new RankingReward("grenade_3", 3),
		new RankingReward("revive_1", 1)
	};
}
