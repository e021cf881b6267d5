/*
 * Builds in code the Gameplay scene and the prefabs that scene and the menu instantiate. Register
 * adds the sprites and registers every weapon, enemy, bar, effect, slot and row prefab with
 * Engine. It keeps the prefabs that later wiring needs in static fields, and registers Build last
 * as the Gameplay scene. Build creates the scene's objects in a fixed order and fills every field
 * the game components read. Register must run before Build, because Build reads those static
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	// The "Gameplay" scene as the engine would load it (objects, the game's components and their wired fields), and the
	// prefabs both scenes load: weapons, enemies with their bars and effects, and the rows the scripts add to lists.
	public static class GameplayScene
	{
		/// <summary>
		/// Layer 2 is the engine's built-in Ignore Raycast layer, which raycasts skip under the
		/// default layer mask.
		/// </summary>
		const int NoRayLayer = 2;	// the area-damage trigger: shots must not hit it
		// Spawn depths near, mid, far: end point height, z and enemy scale, and the gap between the three points.
		static readonly float[] DepthY = { -140f, 0f, 110f }, DepthZ = { 0f, 100f, 200f }, DepthScale = { 1.5f, 1f, 0.6f }, DepthGap = { 300f, 250f, 200f };

		/// <summary>
		/// Register assigns these, and the enemy builders, Build and PostMatch read them. Each
		/// stays null until its Register line has run.
		/// </summary>
		static GameObject progressBar, gunFire, enemyHit, itemSlot, weaponSlot, friendRow, requestRow;

		/// <summary>
		/// Order matters where a builder reads an earlier prefab: the enemies read progressBar and
		/// gunFire, and Build reads the slots and rows. Because of that, the scene is registered
		/// last.
		/// </summary>
		public static void Register()
		{
			Kit.AddSprites("aim_marker", "bar_fill", "bar_back", "slot_selected", "slot_unselected", "slot_locked", "check",
				"captain", "balloon", "hand", "arrow", "blood_border", "hit_flash", "reload_icon", "star", "background",
				"boss1_attack", "boss2_attack", "boss3_attack", "result_win_character", "result_defeat_character");

			WeaponController.StatValue low = WeaponController.StatValue.low, medium = WeaponController.StatValue.medium, high = WeaponController.StatValue.high;
			// Arguments are prefab, aim sprite, price, base damage, area damage, area range, clip
			// size, reload seconds, minimum seconds between shots, automatic, shots per trigger,
			// then the power and rate StatValues. The pistol costs 0.
			Weapon("Weapon_Pistol", "aim_pistol", 0, 25f, 0f, 0f, 8, 1f, 0.25f, false, 1, low, medium);
			// Of the four weapons, only the shotgun has area damage: 15 at level 0, within a range
			// of 60.
			Weapon("Weapon_Shotgun", "aim_shotgun", 1500, 30f, 15f, 60f, 5, 1.5f, 0.6f, false, 1, high, low);
			// The SMG is the only automatic weapon, and it has the shortest delay between shots,
			// 0.1 s.
			Weapon("Weapon_SMG", "aim_smg", 2500, 12f, 0f, 0f, 30, 1.5f, 0.1f, true, 1, low, high);
			// The rifle sets three consecutive shots, with Weapon giving every weapon a 0.1 s
			// delayBetweenConsecutiveShots.
			Weapon("Weapon_Rifle", "aim_rifle", 3500, 20f, 0f, 0f, 15, 1.2f, 0.4f, false, 3, medium, medium);

			// The enemy's shooting bar: its foreground fills, and its "LifeBar" child shows the health.
			progressBar = Engine.RegisterPrefab("Gameplay/ShootProgressBar", () =>
			{
				// With no parent, the bar becomes the prefab's root. LifeBar is a second slider
				// nested under it, with its own foreground and a back sprite.
				UISlider bar = Bar("ShootProgressBar", null);
				Kit.Sprite<UISlicedSprite>("Background", Bar("LifeBar", bar.transform).transform, "bar_back");
				return bar.gameObject;
			});
			// A bare particle system at the root; each enemy uses its ParticleSystem as
			// shootEffectPrefab.
			gunFire = Engine.RegisterPrefab("Gameplay/GunFire", () => new GameObject("GunFire").AddComponent<ParticleSystem>().gameObject);
			// Put on the aim layer, the only layer the aim camera culls in, so the hit effect is
			// drawn with the crosshair.
			enemyHit = Engine.RegisterPrefab("Gameplay/EnemyHit", () => Root("EnemyHit", Kit.AimLayer).AddComponent<ParticleSystem>().gameObject);

			EnemyController.ENEMY_BEAHVIOUR regular = EnemyController.ENEMY_BEAHVIOUR.REGULAR, civilian = EnemyController.ENEMY_BEAHVIOUR.CIVILIAN;
			// The last two flags are manualStart and whether a HeadMiss collider is added.
			Enemy("Enemy_Regular", regular, false, false);
			Enemy("Enemy_Retreat", EnemyController.ENEMY_BEAHVIOUR.RETREAT, false, false);
			Enemy("Enemy_RetreatRandom", EnemyController.ENEMY_BEAHVIOUR.RETREAT_RANDOM, false, false);
			Enemy("Enemy_BackupRetreat", EnemyController.ENEMY_BEAHVIOUR.RETREAT_AFTER_CALLBACKUP, false, false);
			Enemy("Enemy_BackupRetreatRandom", EnemyController.ENEMY_BEAHVIOUR.RETREAT_RANDOM_AFTER_CALLBACKUP, false, false);
			Enemy("Enemy_Circular", EnemyController.ENEMY_BEAHVIOUR.CIRCULAR_MOVEMENT, false, false);
			Enemy("Enemy_PingPong", EnemyController.ENEMY_BEAHVIOUR.PING_PONG_MOVEMENT, false, false);
			Enemy("Enemy_Civilian", civilian, false, false);
			// The tutorial's enemies wait (manualStart) until the tutorial makes them taunt or walk.
			Enemy("Enemy_tutorialTarget", regular, true, false);
			Enemy("Enemy_tutorialTarget2", regular, true, false);
			Enemy("Enemy_tutorialCivilian", civilian, true, false);
			// Only this enemy gets the HeadMiss collider.
			Enemy("Enemy_tutorialHeadShotTarget", regular, true, true);

			// The two tiles differ only in root name, isWeapon and the message they send.
			itemSlot = Slot("Gameplay/ItemSlot", false);
			weaponSlot = Slot("Gameplay/WeaponSlot", true);
			// The gift button sends SendGift to the row's own FriendTemplate, and the button's
			// icon is the one sprite in removeFromSelf.
			friendRow = Engine.RegisterPrefab("Gameplay/FriendRow", () =>
			{
				FriendTemplate f = Root("FriendRow", Kit.UILayer).AddComponent<FriendTemplate>();
				Transform t = f.transform;
				f.gameObject.AddComponent<UIDragCamera>();
				f.nameLabel = Kit.Label("Name", t, "");
				f.rankLabel = Kit.Label("Rank", t, "");
				f.scoreLabel = Kit.Label("Score", t, "");
				f.picture = Kit.Add<UITexture>("Picture", t);
				GameObject gift = Kit.Button("ButtonSendGift", t, f.gameObject, "SendGift");
				f.removeFromSelf = new UISprite[] { Kit.Sprite<UISprite>("GiftIcon", gift.transform, "grenade_1_icon") };
				return f.gameObject;
			});
			requestRow = Engine.RegisterPrefab("Gameplay/RequestRow", () =>
			{
				RequestTemplate r = Root("RequestRow", Kit.UILayer).AddComponent<RequestTemplate>();
				Transform t = r.transform;
				r.gameObject.AddComponent<UIDragCamera>();
				r.nameLabel = Kit.Label("Name", t, "");
				r.picture = Kit.Add<UITexture>("Picture", t);
				// The check sprite starts disabled and sits under the GetGift button, which sends
				// GetGift to the row's own RequestTemplate.
				r.checkSprite = Off(Kit.Sprite<UISprite>("Check", Kit.Button("ButtonGetGift", t, r.gameObject, "GetGift").transform, "check"));
				return r.gameObject;
			});

			Engine.RegisterScene("Gameplay", Build);
		}

		// A weapon: every per-level array sized 10 (upgrades add damage and rounds, shorten the reload and the spread).
		static void Weapon(string name, string aim, int price, float damage, float area, float range, int clip, float reload,
			float delay, bool automatic, int consecutive, WeaponController.StatValue power, WeaponController.StatValue rate)
		{
			Kit.AddSprites(aim);
			// The path Weapons/ plus the name matches the prefab names listed in
			// GameConstants.WeaponIDsPrefabs.
			Engine.RegisterPrefab("Weapons/" + name, () =>
			{
				WeaponController w = new GameObject(name).AddComponent<WeaponController>();
				w.spriteName = aim;
				w.weaponPrice = price;
				w.areaOfEffectRange = range;
				w.minDelayBetweenShots = delay;
				w.automatic = automatic;
				w.consecutiveShots = consecutive;
				w.delayBetweenConsecutiveShots = 0.1f;
				w.damageValue = power;
				w.fireRateValue = rate;
				// Clips are named after the prefab, for example Weapon_Pistol_shot and
				// Weapon_Pistol_reload.
				w.audioShoot = Clip(name + "_shot");
				w.audioReload = Clip(name + "_reload");
				w.cartridgeLimit = new int[10];
				w.damages = new float[10];
				w.areaOfEffectDamage = new float[10];
				w.reloadTime = new float[10];
				w.maxPrecision = new Vector2[10];
				w.minPrecision = new Vector2[10];
				w.precisionLossMoving = new float[10];
				w.precisionLossShooting = new float[10];
				for (int i = 0; i < 10; i++)
				{
					// Integer arithmetic, where i * (clip + 3) is computed before the division by
					// 4. For a pistol clip of 8 this gives 8, 10, 13 and so on, up to 8 + 99 / 4 =
					// 32 at level 9.
					w.cartridgeLimit[i] = clip + i * (clip + 3) / 4;
					// Damage and area damage grow 15% per level. The pistol's 25 becomes 25 * 2.35
					// = 58.75 at level 9.
					w.damages[i] = damage * (1f + 0.15f * i);
					w.areaOfEffectDamage[i] = area * (1f + 0.15f * i);
					// Reload time shrinks 5% per level. The shotgun's 1.5 s becomes 1.5 * 0.55 =
					// 0.825 s at level 9.
					w.reloadTime[i] = reload * (1f - 0.05f * i);
					w.maxPrecision[i] = new Vector2(2f, 2f);
					// minPrecision falls from 20 at level 0 to 11 at level 9, while maxPrecision
					// stays 2, so the gap between them narrows with each upgrade.
					w.minPrecision[i] = new Vector2(20f - i, 20f - i);
					w.precisionLossMoving[i] = 0.05f;
					w.precisionLossShooting[i] = 0.5f;
				}
				return w.gameObject;
			});
		}

		// An enemy on the world layer: its sprite renderer, head and torso colliders per pose, bars, pivots, shot effect.
		static void Enemy(string name, EnemyController.ENEMY_BEAHVIOUR behaviour, bool manualStart, bool headShotMiss)
		{
			// Drops the six-letter "Enemy_" prefix and lowercases the rest. Enemy_tutorialTarget
			// gives tutorialtarget, so its sprites are tutorialtarget_shoot, tutorialtarget_taunt
			// and so on.
			string sprite = name.Substring(6).ToLowerInvariant();
			Kit.AddSprites(sprite + "_shoot", sprite + "_taunt", sprite + "_hit", sprite + "_dead");
			Engine.RegisterPrefab("Characters/" + name, () =>
			{
				EnemyController e = Root(name, Kit.WorldLayer).AddComponent<EnemyController>();
				Transform t = e.transform;
				e.enemyBehaviour = behaviour;
				e.manualStart = manualStart;
				// Only the backup variants call for backup (in the tutorial there is no stage to take backup from).
				e.chanceCallBackup = behaviour == EnemyController.ENEMY_BEAHVIOUR.RETREAT_AFTER_CALLBACKUP
					|| behaviour == EnemyController.ENEMY_BEAHVIOUR.RETREAT_RANDOM_AFTER_CALLBACKUP ? 40f : 0f;
				// Every enemy lists enemy type value 0 as the type it calls for backup.
				e.enemisTypeCallBackup = new int[] { 0 };
				// A hit civilian keeps its hit pose (no colliders), so one shot must kill it.
				e.health = behaviour == EnemyController.ENEMY_BEAHVIOUR.CIVILIAN ? 20f : 50f;
				e.sprite_shoot = sprite + "_shoot";
				e.sprite_taunt = sprite + "_taunt";
				e.sprite_hit = sprite + "_hit";
				e.sprite_dead = sprite + "_dead";
				e.atlas = Kit.atlas;
				e.myRenderer = Kit.Add<Renderer>("Sprite", t);
				e.pivot = Kit.Obj("Pivot", t).transform;
				// Bars attach 44 above the enemy's origin at z -1, and the tutorial arrow attaches
				// at 60.
				e.shootProgressPivot = Node("ProgressPivot", t, 0f, 44f, -1f);
				e.tutorialArrowPivot = Node("ArrowPivot", t, 0f, 60f, 0f);
				e.shootProgressBarPrefab = progressBar.GetComponent<UISlider>();
				e.shootEffectPrefab = gunFire.GetComponent<ParticleSystem>();
				// One muzzle, 24 to the right of the origin.
				e.shootEffectPosition = new Transform[] { Node("Muzzle", t, 24f, 0f, 0f) };
				// The shoot and taunt poses each get their own head and torso colliders.
				e.colliderGroupShoot = Colliders("Shoot", e, headShotMiss);
				e.colliderGroupTaunt = Colliders("Taunt", e, headShotMiss);
				e.shootSound = Clip("enemy_shot");
				e.woundedSound = Clip("enemy_wounded");
				return e.gameObject;
			});
		}

		// Head (worth more) above the torso; a near-miss box behind and around the head where the tutorial wants one.
		static GameObject Colliders(string name, EnemyController enemy, bool headShotMiss)
		{
			Transform group = Kit.Obj(name, enemy.transform).transform;
			// The head box spans y 14 to 30 and the torso box spans y -30 to 14, so they meet at
			// 14 with no gap. The head's multiplier is 3 and the torso's is 1.
			Part(enemy, group, "Head", EnemyCollider.BodyRegion.Head, 3f, 22f, new Vector3(20f, 16f, 1f));
			Part(enemy, group, "Body", EnemyCollider.BodyRegion.Torso, 1f, -8f, new Vector3(40f, 44f, 1f));
			if (headShotMiss)
			{
				// At 64 by 32, centred at y 22 and z 1, the miss box reaches 22 past the head on
				// each side. It lies from z 0.5 to 1.5, just past the part boxes, which are
				// centred at z 0 and one deep.
				BoxCollider miss = Kit.Add<BoxCollider>("HeadMiss", group);
				miss.center = new Vector3(0f, 22f, 1f);
				miss.size = new Vector3(64f, 32f, 1f);
				miss.gameObject.AddComponent<TutorialHeadShotMissCollider>();
			}
			return group.gameObject;
		}

		static void Part(EnemyController enemy, Transform group, string name, EnemyCollider.BodyRegion region, float multiplier, float y, Vector3 size)
		{
			// Each part is its own child object, so its EnemyCollider can name the enemy and the
			// region a hit belongs to.
			GameObject part = Kit.Obj(name, group, new Vector3(0f, y, 0f));
			part.AddComponent<BoxCollider>().size = size;
			EnemyCollider hit = part.AddComponent<EnemyCollider>();
			hit.enemy = enemy;
			hit.bodyRegion = region;
			hit.hitDamageMultiplier = multiplier;
		}

		// An equipment panel tile: tapping it sends SelectItem/SelectWeapon(index) to the GameManager.
		static GameObject Slot(string path, bool weapon)
		{
			return Engine.RegisterPrefab(path, () =>
			{
				GameObject go = Root(weapon ? "WeaponSlot" : "ItemSlot", Kit.UILayer);
				// Gives each tile a 64 by 64 tap area; UIDragCamera lets a drag that starts on a
				// tile move the list.
				go.AddComponent<BoxCollider>().size = new Vector3(64f, 64f, 1f);
				go.AddComponent<UIDragCamera>();
				ItemSelectionTemplate slot = go.AddComponent<ItemSelectionTemplate>();
				slot.isWeapon = weapon;
				slot.methodToInvoke = weapon ? "SelectWeapon" : "SelectItem";
				slot.itemIcon = Kit.Sprite<UISprite>("Icon", go.transform, null);
				slot.itemTitle = Kit.Label("Title", go.transform, "");
				slot.itemAmount = Kit.Label("Amount", go.transform, "");
				slot.selectionSprite = Kit.Sprite<UISlicedSprite>("Selection", go.transform, "slot_unselected");
				slot.selectedSpriteName = "slot_selected";
				slot.unselectedSpriteName = "slot_unselected";
				slot.lockedSprite = Kit.Sprite<UISprite>("Locked", go.transform, "slot_locked");
				return go;
			});
		}

		static void Build()
		{
			// Creation order is Awake/Start order: the aim input before the GameManager, the GameManager before the tutorial.
			new GameObject("AimInput").AddComponent<AimInputHandler>();
			GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
			GameObject g = gm.gameObject;

			// The world: what the main camera sees and the shots hit.
			Camera main = Kit.Camera("MainCamera", null, 1 << Kit.WorldLayer, false);
			// The tag lets Camera.main find this camera.
			main.tag = "MainCamera";
			gm.mainCamera = main;
			// The background sits at z 500, beyond the farthest spawn depth at z 200.
			GameObject background = Kit.Obj("Background", null, new Vector3(0f, 0f, 500f));
			background.AddComponent<Renderer>();
			AtlasSetup setup = background.AddComponent<AtlasSetup>();
			setup.atlas = Kit.atlas;
			setup.spriteName = "background";

			WaveManager waves = new GameObject("WaveManager").AddComponent<WaveManager>();
			waves.spawnPointDepth = new SpawnPointsDepth[DepthY.Length];
			for (int d = 0; d < DepthY.Length; d++)
			{
				// One SpawnPointsDepth for each DepthY entry, each with an empty pool and three
				// points.
				SpawnPointsDepth depth = waves.spawnPointDepth[d] = new SpawnPointsDepth();
				depth.pool = new List<string>();
				depth.spawnPoints = new SpawnPointController[3];
				Transform row = Kit.Obj("Depth" + d, waves.transform).transform;
				for (int i = 0; i < 3; i++)
				{
					// Points spread left, centre and right: the near depth at x -300, 0 and 300,
					// the far depth at -200, 0 and 200.
					float x = (i - 1) * DepthGap[d], y = DepthY[d], z = DepthZ[d];
					SpawnPointController point = depth.spawnPoints[i] = Kit.Obj("Point" + i, row).AddComponent<SpawnPointController>();
					// Start and retreat points lie 260 below the end point at the same x and z, so
					// an enemy enters from below and retreats downward.
					point.startPoint = Node("Start", point.transform, x, y - 260f, z);
					point.endPoint = Node("End", point.transform, x, y, z);
					point.retreatPoint = Node("Retreat", point.transform, x, y - 260f, z);
					point.scaleFactor = DepthScale[d];
					// myDistance is the depth index that DeactivateEnemy passes to
					// WaveManager.ActivateNextEnemyForDistance, so it must equal this depth's
					// position in spawnPointDepth.
					point.myDistance = d;
					point.myIndex = i;
				}
			}
			new GameObject("EnemyPool").AddComponent<EnemyPoolManager>();

			ItemSpawnManager spawner = new GameObject("ItemSpawnManager").AddComponent<ItemSpawnManager>();
			spawner.spawnPoints = new ItemSpawnController[3];
			for (int i = 0; i < 3; i++)
			{
				// Three item points at x -380, 0 and 380, with y 230 and z -20, which is less than
				// the nearest spawn depth's z of 0.
				spawner.spawnPoints[i] = Kit.Obj("ItemPoint" + i, spawner.transform, new Vector3((i - 1) * 380f, 230f, -20f)).AddComponent<ItemSpawnController>();
			}
			PowerUpController health = PowerUp("PowerUpHealth", "health", spawner.transform);
			health.bonusHealth = 25f;
			PowerUpController cash = PowerUp("PowerUpCash", "cash", spawner.transform);
			cash.bonusCash = true;
			PowerUpController ammo = PowerUp("PowerUpAmmo", "ammo", spawner.transform);
			ammo.bonusAmmoCartridge = 2;
			PowerUpController grenade = PowerUp("grenade_1", "grenade_1", spawner.transform);
			grenade.isGranade = true;
			// The ammo power-up is both in the timed list and in the low-ammo slot. ShowPowerUp
			// returns early for a power-up that is already active, so it never appears on two
			// points at once.
			spawner.powerUps = new PowerUpController[] { health, cash, ammo, grenade };
			spawner.ammoPowerUp = ammo;

			// Placed on each shot at the ray's origin; a long capsule along Z reaches every depth.
			WeaponAreaDamage area = Kit.Obj("AreaOfEffect", null, new Vector3(0f, -2000f, 0f)).AddComponent<WeaponAreaDamage>();
			area.gameObject.layer = NoRayLayer;
			CapsuleCollider capsule = area.gameObject.AddComponent<CapsuleCollider>();
			capsule.isTrigger = true;
			// Direction 2 is the Z axis, so the 2000 height runs along depth. The radius keeps its
			// default.
			capsule.direction = 2;
			capsule.height = 2000f;
			gm.areaOfEffectTrigger = area;

			// The aim layer: the crosshair and its spread markers, drawn by a camera kept on the main camera's view.
			Transform aimRoot = Root("AimRoot", Kit.AimLayer).transform;
			// The aim camera culls in only the aim layer, so the crosshair, markers and effects
			// are drawn by it and not by the main camera.
			gm.aimCamera = Kit.Camera("AimCamera", aimRoot, 1 << Kit.AimLayer, false);
			UIViewport viewport = gm.aimCamera.gameObject.AddComponent<UIViewport>();
			viewport.sourceCamera = main;
			// The view corners use the screen size at build time. On a 960 by 640 screen they are
			// (-480, 320) and (480, -320), with fullSize 320.
			viewport.topLeft = Node("ViewTopLeft", aimRoot, -Screen.width / 2f, Screen.height / 2f, 0f);
			viewport.bottomRight = Node("ViewBottomRight", aimRoot, Screen.width / 2f, -Screen.height / 2f, 0f);
			viewport.fullSize = Screen.height / 2f;
			Transform aim = gm.aimTransform = Kit.Obj("Aim", aimRoot).transform;
			gm.spriteAim = Kit.Sprite<UISprite>("AimSprite", aim, "aim_pistol");
			// Writes four entries into each GameManager marker array, so both arrays must hold at
			// least four.
			for (int i = 0; i < 4; i++)
			{
				gm.aimPrecisionMarkerSprites[i] = Kit.Sprite<UISprite>("Marker" + (i + 1), aim, "aim_marker");
				gm.aimPrecisionMarker[i] = gm.aimPrecisionMarkerSprites[i].transform;
			}
			// These are children of the aim, so the fire button, ammo labels and shoot effect move
			// with the crosshair.
			gm.buttonFire = FireButton("AimFire", aim, g);
			gm.labelAmmo = Kit.Label("LabelAmmo", aim, "");
			gm.labelNoAmmo = Kit.Label("LabelNoAmmo", aim, "");
			gm.reloadTutorialArrowPivot = Node("ReloadArrowPivot", aim, 0f, -60f, 0f);
			gm.shootEffect = Kit.Add<ParticleSystem>("ShootEffect", aim);
			gm.enemyHitPrefab = enemyHit.GetComponent<ParticleSystem>();
			// This order fixes the particleEffect indexes set below: 0 is the explosion, 1 the
			// heal and 2 the armour.
			gm.powerUpEffects = new ParticleSystem[] { Kit.Add<ParticleSystem>("ExplosionEffect", aimRoot),
				Kit.Add<ParticleSystem>("HealEffect", aimRoot), Kit.Add<ParticleSystem>("ArmorEffect", aimRoot) };
			HeadshotLabelEffect headshot = gm.headshotEffect = Kit.Add<HeadshotLabelEffect>("HeadshotEffect", aimRoot);
			gm.headshotAccurateLabel = Kit.Label("Accurate", headshot.transform, "");
			gm.headshotPointsLabel = Kit.Label("Points", headshot.transform, "");
			headshot.labels = new UIWidget[] { gm.headshotAccurateLabel, gm.headshotPointsLabel };

			// The HUD layer: everything tapped.
			Transform hud = Root("HUD", Kit.UILayer).transform;
			Camera hudCamera = Kit.Camera("HUDCamera", hud, 1 << Kit.UILayer, true);
			PlayerController player = gm.playerController = new GameObject("Player").AddComponent<PlayerController>();
			player.maxHeath = 100f;
			player.bloodBorder = Kit.Sprite<UISprite>("BloodBorder", hud, "blood_border");
			gm.playerHitEffect = Kit.Sprite<UISlicedSprite>("PlayerHit", hud, "hit_flash");

			Transform panel = Kit.Obj("PanelHUD", hud).transform;
			gm.panelHUD = panel.gameObject;
			Kit.Button("ButtonPause", panel, g, "PauseGame");
			gm.buttonEquipment = Kit.Button("ButtonEquipment", panel, g, "ShowEquipments").transform;
			gm.buttonEquipmentTutorialPivot = Node("TutorialPivot", gm.buttonEquipment, 0f, 40f, 0f);
			gm.buttonUseEquipment = Kit.Button("ButtonUseEquipment", panel, g, "UsePowerUp");
			gm.labelEquipmentAmount = Kit.Label("Amount", gm.buttonUseEquipment.transform, "");
			gm.iconCurrentPowerUp = Kit.Sprite<UISprite>("Icon", gm.buttonUseEquipment.transform, null);
			Kit.Button("ButtonReload", panel, g, "ReloadStart");
			gm.buttonFireHUD = FireButton("ButtonFire", panel, g);
			// Left disabled here and handed to the tutorial later as buttonFireTween.
			TweenScale fireTween = Off(gm.buttonFireHUD.gameObject.AddComponent<TweenScale>());
			gm.labelAmmoHUD = Kit.Label("LabelAmmoHUD", panel, "");
			gm.reloadProgress = Kit.Obj("ReloadProgress", panel);
			gm.reloadProgressFill = Kit.Sprite<UIFilledSprite>("Fill", gm.reloadProgress.transform, "bar_fill");
			Kit.Sprite<UISprite>("Icon", gm.reloadProgress.transform, "reload_icon").gameObject.AddComponent<AutoRotate>().angles = new Vector3(0f, 0f, -180f);
			player.healthBar = Bar("HealthBar", panel);
			player.armorBar = Bar("ArmorBar", panel);
			// Two tutorial pivots beside the bars, 40 apart in y.
			gm.barsPivotTutorial1 = Node("BarsPivot1", panel, -300f, 280f, 0f);
			gm.barsPivotTutorial2 = Node("BarsPivot2", panel, -300f, 240f, 0f);
			gm.enemyProgressBar = Bar("EnemyProgressBar", panel);

			Transform pause = Kit.Obj("PanelPause", hud).transform;
			gm.panelPause = pause.gameObject;
			Kit.Button("ButtonResume", pause, g, "ResumeGame");
			Kit.Button("ButtonRestart", pause, g, "RestartLevel");
			Kit.Button("ButtonQuit", pause, g, "Quit");
			Kit.Button("ButtonStore", pause, g, "MenuStore");
			// Hidden only after its buttons exist, so SetActiveRecursively reaches them too.
			gm.panelPause.SetActiveRecursively(false);

			// Active while the scene loads: its Awake fills the weapon and item lists; GameManager.Start hides it.
			EquipmentSelectionManager equipment = gm.equipmentSelectionManager = Kit.Add<EquipmentSelectionManager>("PanelEquipment", hud);
			gm.panelEquipment = equipment.gameObject;
			Kit.Button("ButtonCloseEquipment", equipment.transform, g, "HideEquipments");
			gm.panelEquipmentWeapons = Kit.Obj("EquipmentWeapons", equipment.transform);
			equipment.weaponStoreGrid = Kit.Add<UIGrid>("WeaponGrid", gm.panelEquipmentWeapons.transform);
			equipment.weaponStoreDraggableCamera = Kit.Add<UIDraggableCamera>("WeaponListCamera", gm.panelEquipmentWeapons.transform);
			equipment.weaponTemplate = weaponSlot.GetComponent<ItemSelectionTemplate>();
			gm.panelEquipmentItems = Kit.Obj("EquipmentItems", equipment.transform);
			equipment.itemStoreGrid = Kit.Add<UIGrid>("ItemGrid", gm.panelEquipmentItems.transform);
			equipment.itemStoreDraggableCamera = Kit.Add<UIDraggableCamera>("ItemListCamera", gm.panelEquipmentItems.transform);
			equipment.itemTemplate = itemSlot.GetComponent<ItemSelectionTemplate>();
			// The indexes below take this order: 0 armour, 1 to 3 the grenades, 4 the medkit and 5
			// the revive. The list must hold at least six items.
			ItemInformation[] items = equipment.itemList = Kit.Items(new GameObject("Items").transform);
			// Using an item plays an effect: grenades the explosion, the medkit the heal, the armour its own.
			for (int i = 0; i < 5; i++)
			{
				PowerUpController item = items[i].GetComponent<PowerUpController>();
				item.useParticleEffect = true;
				// Item 0 gets 2 (ArmorEffect), item 4 gets 1 (HealEffect), and items 1 to 3 get 0
				// (ExplosionEffect). Item 5, the revive, stays outside the loop.
				item.particleEffect = i == 0 ? 2 : i == 4 ? 1 : 0;
			}
			gm.armorReference = items[0].GetComponent<PowerUpController>();
			gm.reviveInformation = items[5];
			player.kindGranades = new PowerUpController[] { items[1].GetComponent<PowerUpController>(),
				items[2].GetComponent<PowerUpController>(), items[3].GetComponent<PowerUpController>() };

			PopupInGameItemOffer offer = gm.itemOffer = Kit.Add<PopupInGameItemOffer>("ItemOffer", hud);
			offer.questionLabel = Kit.Label("Question", offer.transform, "");
			offer.itemIcon = Kit.Sprite<UISprite>("Icon", offer.transform, null);
			offer.amountLabel = Kit.Label("Amount", offer.transform, "");
			offer.priceLabel = Kit.Label("Price", offer.transform, "");
			// The popup's buttons send Accept and Decline by name, which reaches those private
			// methods.
			offer.buttonLabel = Kit.Label("Label", Kit.Button("ButtonAccept", offer.transform, offer.gameObject, "Accept").transform, "");
			Kit.Button("ButtonDecline", offer.transform, offer.gameObject, "Decline");
			// Hidden after all its parts exist; ShowOffer activates it again.
			offer.gameObject.SetActiveRecursively(false);

			// Active while the scene loads (its Awake sets the instance the GameManager's Start uses).
			StoryManager story = Kit.Add<StoryManager>("Story", hud);
			story.captain = Kit.Sprite<UISprite>("Captain", story.transform, "captain");
			story.enemy = Kit.Sprite<UISprite>("Enemy", story.transform, null);
			story.enemy2 = Kit.Sprite<UISprite>("Enemy2", story.transform, null);
			story.captainBalloon = Kit.Sprite<UISlicedSprite>("CaptainBalloon", story.transform, "balloon");
			story.enemyBalloon = Kit.Sprite<UISlicedSprite>("EnemyBalloon", story.transform, "balloon");
			story.captainSpeechLabel = Kit.Label("CaptainSpeech", story.transform, "");
			story.enemySpeechLabel = Kit.Label("EnemySpeech", story.transform, "");
			// The dismiss button's collider is resized to the screen, so a tap anywhere sends
			// Dismiss.
			story.dismissCollider = FullScreen(Kit.Button("StoryDismiss", story.transform, story.gameObject, "Dismiss"));

			TutorialManager tutorial = Kit.Add<TutorialManager>("Tutorial", hud);
			Transform t = tutorial.transform;
			Off(tutorial.gameObject.AddComponent<UIPanel>());
			tutorial.hudCamera = hudCamera;
			tutorial.continueCollider = FullScreen(Kit.Button("TutorialContinue", t, tutorial.gameObject, "NextStep"));
			// The full-screen NextStep collider starts disabled, so taps do not send NextStep
			// while it is off.
			tutorial.continueCollider.enabled = false;
			tutorial.captainObject = Kit.Obj("Captain", t);
			tutorial.backgroundBalloon = Kit.Sprite<UISlicedSprite>("Balloon", tutorial.captainObject.transform, "balloon");
			tutorial.tutorialText = Kit.Label("Text", tutorial.captainObject.transform, "");
			tutorial.tapToContinueLabel = Off(Kit.Label("TapToContinue", tutorial.captainObject.transform, ""));
			tutorial.tapTween = Off(tutorial.tapToContinueLabel.gameObject.AddComponent<TweenScale>());
			// Hidden after its balloon and labels are added, so they are hidden with it.
			tutorial.captainObject.SetActiveRecursively(false);
			tutorial.handSprite = Off(Kit.Sprite<UISprite>("Hand", t, "hand"));
			tutorial.handTweenPosition = Off(tutorial.handSprite.gameObject.AddComponent<TweenPosition>());
			tutorial.arrowSprite = Off(Kit.Sprite<UISprite>("Arrow", t, "arrow"));
			tutorial.arrow = tutorial.arrowSprite.transform;
			tutorial.arrowTween = Off(tutorial.arrow.gameObject.AddComponent<TweenScale>());
			// The second arrow uses the same arrow sprite; nothing here rotates it.
			tutorial.arrowSpriteUpsideDown = Off(Kit.Sprite<UISprite>("ArrowUpsideDown", t, "arrow"));
			tutorial.arrowUpsideDown = tutorial.arrowSpriteUpsideDown.transform;
			tutorial.arrowTweenUpsideDown = Off(tutorial.arrowUpsideDown.gameObject.AddComponent<TweenScale>());
			tutorial.buttonFireTween = fireTween;

			gm.postMatch = PostMatch(hud, g);
			gm.worldMusics = new AudioClip[6];
			Kit.Fill(gm, g.transform);
		}

		// The results screen, inactive until a level ends: results, rank-up, friends and requests.
		static GameObject PostMatch(Transform hud, GameObject gameManager)
		{
			PostMatchController post = Kit.Add<PostMatchController>("PostMatch", hud);
			Transform p = post.transform;
			Kit.Button("ButtonNext", p, post.gameObject, "NextButton");
			// Replay sends RestartLevel to the GameManager, like the pause screen's restart
			// button. The other results buttons target the results controller.
			post.replayButton = Kit.Button("ButtonReplay", p, gameManager, "RestartLevel");

			Transform r = (post.resultGroup = Kit.Obj("Results", p)).transform;
			post.resultCharacter = Kit.Sprite<UISprite>("Character", r, null);
			post.labelTitle = Kit.Label("Title", r, "");
			post.labelRank = Kit.Label("Rank", r, "");
			post.labelScoreValue = Kit.Label("Score", r, "");
			post.labelKillsValue = Kit.Label("Kills", r, "");
			post.labelAccuracyValue = Kit.Label("Accuracy", r, "");
			post.labelHealthValue = Kit.Label("Health", r, "");
			post.labelCashValue = Kit.Label("Cash", r, "");
			post.labelHeadshotValue = Kit.Label("Headshots", r, "");
			post.xpProressBar = Bar("XPBar", r);
			post.recommendationBallon = Kit.Obj("Recommendation", r);
			post.suggestionLabel = Kit.Label("Suggestion", post.recommendationBallon.transform, "");
			post.stars = Kit.Add<SpriteList>("Stars", r);
			post.stars.list = new UISprite[3];
			post.starEffects = new ParticleSystem[3];
			for (int i = 0; i < 3; i++)
			{
				post.stars.list[i] = Kit.Sprite<UISprite>("Star" + (i + 1), post.stars.transform, "star");
				// Each star carries its own particle system in starEffects at the same index.
				post.starEffects[i] = post.stars.list[i].gameObject.AddComponent<ParticleSystem>();
			}

			// Beside the results, not in them: shown alone over the emptied results screen.
			Transform rank = (post.levelupRankPanel = Kit.Obj("RankUp", hud)).transform;
			post.rankLabel = Kit.Label("RankTitle", rank, "");
			post.item1Icon = Kit.Sprite<UISprite>("RewardIcon", rank, null);
			post.item1Label = Kit.Label("Reward", rank, "");
			Kit.Button("ButtonDismissLevelUp", rank, post.gameObject, "DismissLevelUp");
			Kit.Button("ButtonPostLevelUp", rank, post.gameObject, "PostFacebookLevelUp");

			Transform friends = (post.friendsGroup = Kit.Obj("Friends", p)).transform;
			post.friendsGrid = Kit.Add<UIGrid>("FriendsGrid", friends);
			post.friendsCamera = Kit.Add<UIDraggableCamera>("FriendsCamera", friends);
			post.friendsTemplate = friendRow;
			post.connectFacebookButton = Kit.Button("ButtonConnectFacebook", friends, post.gameObject, "ConnectFacebook");
			// The connect button's tween starts disabled.
			post.fbButtonTween = Off(post.connectFacebookButton.AddComponent<TweenScale>());
			Kit.Button("ButtonGetRequests", friends, post.gameObject, "GetRequests");
			Kit.Button("ButtonInvite", friends, post.gameObject, "InviteFriends");
			Kit.Button("ButtonPostHighScore", friends, post.gameObject, "PostFacebookHighScore");

			// Beside the friends, not in them: inactive until HighScoreReceived gives it the invite key and shows it.
			post.friendsLabel = Kit.Label("FriendsLabel", hud, "");
			post.friendsLabel.gameObject.AddComponent<UILocalize>();
			post.friendsLabel.gameObject.active = false;

			Transform requests = (post.requestsPanel = Kit.Obj("Requests", p)).transform;
			post.requestsGrid = Kit.Add<UIGrid>("RequestsGrid", requests);
			post.requestCamera = Kit.Add<UIDraggableCamera>("RequestsCamera", requests);
			post.requestsTemplate = requestRow;
			Kit.Button("ButtonDismissRequests", requests, post.gameObject, "DismissRequests");

			// The rank-up panel and the friends label hang from the HUD, not from the results
			// object, so hiding the results does not reach them. That is why the rank-up panel is
			// hidden on its own line.
			post.gameObject.SetActiveRecursively(false);
			post.levelupRankPanel.SetActiveRecursively(false);
			return post.gameObject;
		}

		// A pickup shown on an item point and collected by shooting it (the ray's OnHit reaches its own collider).
		static PowerUpController PowerUp(string name, string id, Transform parent)
		{
			GameObject go = Kit.Obj(name, parent);
			go.AddComponent<Renderer>();
			go.AddComponent<BoxCollider>().size = new Vector3(64f, 64f, 1f);
			// Spins about the Y axis.
			go.AddComponent<AutoRotate>().angles = new Vector3(0f, 90f, 0f);
			go.AddComponent<ItemInformation>().itemID = id;
			PowerUpController powerUp = go.AddComponent<PowerUpController>();
			// Inactive until ItemSpawnController.Show activates it; ShowPowerUp reads active to
			// tell whether it is already out.
			go.active = false;
			return powerUp;
		}

		// Fires on press and stops on release.
		static Transform FireButton(string name, Transform parent, GameObject gameManager)
		{
			// No click method: the two messages below handle press and release.
			GameObject button = Kit.Button(name, parent, gameManager, null);
			Kit.Message(button, gameManager, "OnStartShooting", UIButtonMessage.Trigger.OnPress);
			Kit.Message(button, gameManager, "OnStopShooting", UIButtonMessage.Trigger.OnRelease);
			return button.transform;
		}

		static UISlider Bar(string name, Transform parent)
		{
			// With no parent the bar is a root object, as a prefab builder needs; otherwise it is
			// a child of parent.
			UISlider bar = parent == null ? new GameObject(name).AddComponent<UISlider>() : Kit.Add<UISlider>(name, parent);
			bar.foreground = Kit.Sprite<UIFilledSprite>("Foreground", bar.transform, "bar_fill").transform;
			return bar;
		}

		static Collider FullScreen(GameObject button)
		{
			BoxCollider box = button.GetComponent<BoxCollider>();
			// On a 960 by 640 screen this gives a 960 by 640 box, using the size read when the
			// collider is set.
			box.size = new Vector3(Screen.width, Screen.height, 1f);
			return box;
		}

		static GameObject Root(string name, int layer)
		{
			GameObject go = new GameObject(name);
			go.layer = layer;
			return go;
		}

		static Transform Node(string name, Transform parent, float x, float y, float z)
		{
			return Kit.Obj(name, parent, new Vector3(x, y, z)).transform;
		}

		static T Off<T>(T behaviour) where T : Behaviour
		{
			behaviour.enabled = false;
			return behaviour;
		}

		static AudioClip Clip(string name)
		{
			// The clip carries only the given name; no sample data is loaded here.
			AudioClip clip = new AudioClip();
			clip.name = name;
			return clip;
		}
	}
}
