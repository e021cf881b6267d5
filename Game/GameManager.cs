/*
 * Runs one shooting level: it keeps a single live instance, loads and wires the selected weapon,
 * and builds the HUD, sound sources, intro story and music in Start, while StartGame resets panels
 * and may pause to offer body armor. Aim movement from AimInputHandler moves the crosshair and
 * widens the weapon spread, and each shot spends ammo, raycasts from the main camera with a random
 * offset inside that spread, sends OnHit to the collider and plays pooled effects. The active
 * WeaponController reports ammo, reload and precision changes through events subscribed in
 * SetWeapon. Time.timeScale acts as shared pause state: popups and panels set it to 0 and their
 * resume paths set it back to 1. The end-of-level paths check gameOver, store progress and ammo
 * through GameKeys, and fill the post-match panel with the accumulated score, penalties and cash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour 
{	
	public static	GameManager		instance;
	
	public	Camera					mainCamera;		
	public	Camera					aimCamera;		
	public	WeaponController		weapon;
	public	UISprite				spriteAim;
	public	Transform				aimTransform;
	public	ParticleSystem			shootEffect;
	public	ParticleSystem			enemyHitPrefab;
	/// <summary>
	/// Three hit effect instances, reused in turn by OnHitEffect; enemyHitIndex is the next one to
	/// use.
	/// </summary>
	private ParticleSystem[]		enemyHitPool;
	private int						enemyHitIndex;
	
	public	GameObject				panelHUD;
	public	GameObject				panelPause;
	public	GameObject				panelEquipment;
	public	GameObject				panelEquipmentWeapons;
	public	GameObject				panelEquipmentItems;
	
	public	GameObject				reloadProgress;
	public	UIFilledSprite			reloadProgressFill;
	public	UISlicedSprite			playerHitEffect;
	public	WeaponAreaDamage		areaOfEffectTrigger;

	public	GameObject				postMatch;
	
	public	Transform				buttonFire;
	public	Transform				buttonFireHUD;
	public	Transform				buttonEquipment;
	public	Transform				buttonEquipmentTutorialPivot;
		
	public	UISprite				currentEquipmentIcon;
	public	UILabel					currentEquipmentAmountLabel;
	public	UILabel					labelNoAmmo;
	
	/// <summary>
	/// Running total of headshot and accurate-shot points, passed to the post-match panel.
	/// </summary>
	public	int						headshotScore;				
	/// <summary>
	/// Starts at the inspector value and drops by GameConstants.CivilianPenalty for each dead
	/// civilian, so it usually ends below zero.
	/// </summary>
	public	int						civilianPenalty;
	public	int						civilianSaveCash;
	
	/// <summary>
	/// Summed from SetExtraCash calls and shown only in the post-match panel.
	/// </summary>
	private	int						extraCash;
	
	public PlayerController         playerController;	
    public UILabel                  labelAmmo;
    public UILabel                  labelAmmoHUD;
	
	public	ParticleSystem[]		powerUpEffects;	
	public	bool					gameOver;
	
	public	EquipmentSelectionManager	equipmentSelectionManager;
	public	UISprite					iconCurrentPowerUp;
	public	GameObject					buttonUseEquipment;
	public	UILabel						labelEquipmentAmount;	
	public	PowerUpController			armorReference;
	public	ItemInformation				reviveInformation;
	public	PopupInGameItemOffer		itemOffer;
	
	public	HeadshotLabelEffect			headshotEffect;
	public	UILabel						headshotAccurateLabel;
	public	UILabel						headshotPointsLabel;
	
	public	Transform[]	aimPrecisionMarker = new Transform[4];
	public	UISprite[]	aimPrecisionMarkerSprites = new UISprite[4];	
	
	private	float		lastShotTime;
	/// <summary>
	/// Index of the next entry of audioSource used by PlaySound; it wraps back to 0.
	/// </summary>
	private	int			currentAudioSource;
	private	int			totalAudioSources = 3;
	private	AudioSource[]	audioSource;
	
	public	AudioSource	audioSourcePowerUp;
	
	/// <summary>
	/// -1 means no item has been picked yet; SelectItem sets it to the list index of the chosen
	/// item.
	/// </summary>
	private	int					currentPowerUpIndex = -1;
	private	PowerUpController	currentPowerUp;
	
	/// <summary>
	/// Weapons already instantiated in this level, matched by name in LoadWeapon so that switching
	/// back reuses an instance.
	/// </summary>
	private	List<WeaponController> createdWeapons = new List<WeaponController>();
	
	/* Tutorial */
	public	Transform	reloadTutorialArrowPivot;
	
	/* Music */
	public	AudioClip	tutorialMusic;
	public	AudioClip[] worldMusics;
	
	private	AudioSource	musicSource;
	
	/* Sound Effects */
	public	AudioClip	victorySound;
	public	AudioClip	defeatSound;
	
	/* Levels Progress */
	public	UISlider	enemyProgressBar;
	public	Transform	barsPivotTutorial1;
	public	Transform	barsPivotTutorial2;
	private	int			totalHeadshots;
	
	[HideInInspector]
	public	bool		shootingEnabled = true;

	private void Awake()
	{
		// A second manager destroys its own GameObject, so the static instance always points to
		// the first one.
		if(instance == null)
		{
			instance = this;
		}	 
		else
		{
			Destroy(gameObject);
		} 
	}
	
	private void OnDestroy()
	{
		// Only the registered instance clears the static field, so destroying a rejected duplicate
		// leaves the live reference in place.
		if(instance == this)
		{
			instance = null;
		}
	}
	
	private void ChangeAimControl()
	{
		GameConstants.RelativeAim = !GameConstants.RelativeAim;
	}
	
	public void StartGame() 
	{			
		// Cached here because Shoot and OnHitEffect call into it on every shot.
		mainCamera = Camera.main;
		
		if(postMatch)
		{
			postMatch.SetActiveRecursively(false);			
		}
		
		// Expects aimPrecisionMarkerSprites to be at least as long as aimPrecisionMarker; both
		// hold four entries by default.
		for(int i = 0; i < aimPrecisionMarker.Length; i++)
		{
			aimPrecisionMarkerSprites[i] = aimPrecisionMarker[i].GetComponent<UISprite>();
		}
		
		enemyHitPool = new ParticleSystem[3] 
		{ 
			(ParticleSystem) Instantiate(enemyHitPrefab),
			(ParticleSystem) Instantiate(enemyHitPrefab),
			(ParticleSystem) Instantiate(enemyHitPrefab)
		};
		
		ResumeGame();
		
		HideEquipments();
		DisableEquipmentButton();
		
		ItemInformation armor = armorReference.GetComponent<ItemInformation>();
		int level = GameKeys.GetItemLevel(armor.itemID);
		
		labelNoAmmo.enabled = false;
		spriteAim.enabled = true;
		equipmentSelectionManager.AutoSelect();
				
		// When the tutorial menu flag is 1 the game is frozen and the armor offer is shown;
		// accepting runs EquipArmor and declining runs ResumeGame, and both set timeScale back to
		// 1.
		if(GameKeys.GetTutorialMenuEnded() == 1)
		{
			Time.timeScale = 0;
			Localization localization = Localization.instance;
			
			itemOffer.ShowOffer(
				localization.Get("equip_body_armor_question"), 
				localization.Get("equip"), 
				armor.itemID, 
				armor.price, 
				armor.itemBigIconName[level], 
				EquipArmor,
				ResumeGame,
				true);
		}
		else
		{
			Time.timeScale = 1;
		}
	}
	
	private void Start() 
	{
		// Must run first: the HideEquipments call below goes through ActivateHUD, which reads
		// weapon.reloading.
		SelectWeapon(GameKeys.GetSelectedWeapon());	
			
		// Scales the fire button by the ratio between the real screen height and the UI reference
		// height.
		float screenRatio = Screen.height / GameConstants.UIScreenHeight;	
		buttonFire.localPosition = new Vector3(0, -(GameConstants.AimOffset.y * 0.65f), 0f);
		buttonFire.localScale *= screenRatio;
	
		buttonFire.gameObject.SetActiveRecursively(false);	
		spriteAim.enabled = false;
		
		HideEquipments();
		DisableEquipmentButton();	
		
		// ActivateHUD has just turned the HUD on, so it is switched off again until StartGame
		// calls ResumeGame.
		panelHUD.SetActiveRecursively(false);	
		
		// Three sources let PlaySound rotate so that consecutive sounds land on different sources.
		audioSource = new AudioSource[totalAudioSources];
		for(int i = 0; i < totalAudioSources; i++)
		{
			audioSource[i] = gameObject.AddComponent<AudioSource>();
		}
		
		if(audioSourcePowerUp == null)
		{
			audioSourcePowerUp = gameObject.AddComponent<AudioSource>();
		}		

		// Level 0 of worlds 2–6 and level 1 of world 1 open with a story intro. Every other case
		// dismisses the story, which starts the game.
		if(!LevelManager.instance.loadTutorial && LevelManager.instance.selectedLevel == 0)
		{
			if (LevelManager.instance.selectedWorld == 2)
			{
				StoryManager.instance.ShowRioNightIntro();
			} 
			else if (LevelManager.instance.selectedWorld == 3)
			{
				StoryManager.instance.ShowMexicoDayIntro();
			} 
			else if (LevelManager.instance.selectedWorld == 4)
			{
				StoryManager.instance.ShowMexicoNightIntro();
			} 
			else if (LevelManager.instance.selectedWorld == 5)
			{
				StoryManager.instance.ShowColombiaNightIntro();
			} 
			else if (LevelManager.instance.selectedWorld == 6)
			{
				StoryManager.instance.ShowColombiaDayIntro();
			} 
			else 
			{
				StoryManager.instance.Dismiss();
			}
		} 
		else if(!LevelManager.instance.loadTutorial && LevelManager.instance.selectedLevel == 1)
		{
			if(LevelManager.instance.selectedWorld == 1)
			{
				StoryManager.instance.ShowRioDayIntro();
			}
			else
			{
				StoryManager.instance.Dismiss();
			}
		}	
		else 
		{
			StoryManager.instance.Dismiss();
		}
		
		musicSource = gameObject.AddComponent<AudioSource>();		
		if(GameKeys.GetTutorialMenuEnded() == 1)
		{
			// World numbers start at 1, so world 1 plays worldMusics[0].
			AudioManager.PlayMusic(worldMusics[LevelManager.instance.selectedWorld - 1], musicSource, true, GameKeys.GetAudioVolume());
		}
		else
		{
			AudioManager.PlayMusic(tutorialMusic, musicSource, true, GameKeys.GetAudioVolume());
		}
	}
	
	private void EquipArmor()
	{		
		ResumeGame();
		
		ItemInformation itemInformation = armorReference.GetComponent<ItemInformation>();
		int level = GameKeys.GetItemLevel(itemInformation.itemID);
		
		// The armor bonus comes from the array entry for the player's stored upgrade level of the
		// armor item.
		playerController.BuffArmor(armorReference.armor[level]);
		// Same call UsePowerUp and OnRevive make after an item is consumed.
		GameKeys.SetItemAmount(itemInformation.itemID, -1, false);
	}
	
	private void ActivateHUD()
	{
		panelHUD.SetActiveRecursively(true);
		
		// The reload bar stays visible only while the weapon is in the middle of a reload.
		if(!weapon.reloading)
		{
			reloadProgress.SetActiveRecursively(false);		
		}
	
		if(currentPowerUp == null)
		{
			buttonUseEquipment.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// If AimInputHandler does not exist yet, the subscription is retried 0.1 seconds later;
	/// DelayedEnable does not check again, so the handler must exist by then.
	/// </summary>
	private void OnEnable() 
	{
		if(AimInputHandler.instance)
		{
			AimInputHandler.instance.OnMovedAim += AdjustAimPosition;
		}
		else
		{
			Invoke("DelayedEnable", 0.1f);
		}
	}
	
	private void DelayedEnable()
	{
		AimInputHandler.instance.OnMovedAim += AdjustAimPosition;
	}
	
	private void OnDisable() 
	{
		if(AimInputHandler.instance)
		{		
			AimInputHandler.instance.OnMovedAim -= AdjustAimPosition;
		}
	}

	public void PlaySound(AudioClip sound, bool loop)
	{				
		// Rotates through the sources: with three of them, calls go to 0, 1, 2, then back to 0.
		AudioManager.PlaySound(sound, audioSource[currentAudioSource], loop);
		
		currentAudioSource++;
		if(currentAudioSource >= audioSource.Length)
		{
			currentAudioSource = 0;
		}
	}
	
	public void OnStartShooting()
	{
		if(!shootingEnabled)
		{
			return;
		}
		
		// Rejects a new press that comes sooner than the weapon's minimum delay after the last
		// completed shot.
		if(Time.time - lastShotTime >= weapon.minDelayBetweenShots)
		{
			if(weapon.currentTotalAmmo <= 0)
			{
				labelNoAmmo.enabled = true;
			}
			Shoot();
			
			// A burst weapon fires the first shot now and schedules the rest; for example 3
			// consecutive shots with a 0.1 s gap schedule ConsecutiveShoot at 0.1 s and 0.2 s.
			if(weapon.consecutiveShots > 1)
			{
				float nextShootDelay = weapon.delayBetweenConsecutiveShots;
				
				for(int i = 1; i < weapon.consecutiveShots; i++)
				{
					Invoke("ConsecutiveShoot", nextShootDelay);
					
					nextShootDelay += weapon.delayBetweenConsecutiveShots;
				}
			}
		}
	}
	
	public void Shoot()
	{
		Shoot(true);
	}
	
	public void Shoot(bool playSound)
	{
		// Nothing is fired, scored or recorded as the last shot time when SpendAmmo returns false.
		if(weapon.SpendAmmo())
		{			
			if(playSound && weapon.audioShoot)
			{
				PlaySound(weapon.audioShoot, false);
			}
			
			shootEffect.Clear();
			shootEffect.Play();
			
			Ray ray = mainCamera.ScreenPointToRay(AimInputHandler.instance.aimPosition);
			
			// Only weapons with area damage at their damage level move the area trigger onto the
			// aim ray.
			if(weapon.areaOfEffectDamage[weapon.levelDamage] != 0)
			{ 
				areaOfEffectTrigger.cachedTransform.localPosition = ray.origin;
				areaOfEffectTrigger.cachedTransform.rotation = Quaternion.LookRotation(ray.direction);
			}
			
			areaOfEffectTrigger.ApplyDamage();
		
			// Spread: the ray origin is offset at random within plus or minus the current
			// precision on each axis.
			Vector3 randomPrecision = new Vector3(
				UnityEngine.Random.Range(-weapon.currentPrecision.x, weapon.currentPrecision.x), 
				UnityEngine.Random.Range(-weapon.currentPrecision.y, weapon.currentPrecision.y),
				0);

			ray.origin += randomPrecision;
			
			RaycastHit rayHit;
			// The ray length is the camera's far minus near distance, and only layers the main
			// camera renders can be hit.
			if(Physics.Raycast(ray, out rayHit, mainCamera.far - mainCamera.near, mainCamera.cullingMask))   
			{
				// A shot counts as accurate when the current precision is within 3 units of the
				// weapon's maxPrecision for its accuracy level.
				if(Vector2.Distance(weapon.currentPrecision, weapon.maxPrecision[weapon.levelAccuracy]) < 3)
				{
					AccurateShot(rayHit.point);
				}	
				
				rayHit.collider.SendMessage("OnHit", weapon.damage, SendMessageOptions.DontRequireReceiver);
				OnHitEffect(rayHit.point);				
			}
			
			lastShotTime = Time.time;
			
			// After every fired shot the precision is reset to minPrecision scaled by
			// precisionLossShooting for the current accuracy level.
			weapon.SetPrecision(weapon.minPrecision[weapon.levelAccuracy] * weapon.precisionLossShooting[weapon.levelAccuracy]);
		}

		// Automatic weapons schedule another Shoot at the minimum delay, even when the ammo ran
		// out, until OnStopShooting cancels it.
		if(weapon.automatic)
		{
			Invoke("Shoot", weapon.minDelayBetweenShots);
		}
	}
	
	private void ConsecutiveShoot()
	{
		Shoot(false);
	}
	
	private void OnHitEffect(Vector3 position)
	{
		// The hit point is converted from the main camera's view to the aim camera's world, so the
		// effect shows at the same screen spot on the overlay.
		Vector3 hitViewport = mainCamera.WorldToViewportPoint(position);
		position = aimCamera.ViewportToWorldPoint(hitViewport);
		position.z = 0;
		
		enemyHitPool[enemyHitIndex].transform.position = position;
		enemyHitPool[enemyHitIndex].Clear();
		enemyHitPool[enemyHitIndex].Play();
		
		enemyHitIndex++;
		if(enemyHitIndex >= enemyHitPool.Length)
		{
			enemyHitIndex = 0;
		}
	}

	public void OnStopShooting()
	{
		CancelInvoke("Shoot");
	}
	
	public void ShootPlayer(float damage)
	{		
		playerController.SetHealth(-damage);
		StartCoroutine(PlayerHitFeedback());
	}
	
	/// <summary>
	/// Waits for GameConstants.DelayRedScreen, sets the overlay to half alpha, then fades it by 2
	/// per second, about 0.25 s at normal time scale.
	/// </summary>
	public IEnumerator PlayerHitFeedback()
	{
		yield return new WaitForSeconds(GameConstants.DelayRedScreen);
		
		playerHitEffect.alpha = .5f;
		
		while(playerHitEffect.alpha > 0)
		{
			playerHitEffect.alpha -= 2 * Time.deltaTime;
			yield return null;
		}	
	}
	
	/// <summary>
	/// Converts the screen position to an offset from the screen centre: on a 1280x720 screen,
	/// (800, 400) becomes (160, 40).
	/// </summary>
	private void AdjustAimPosition(Vector2 position, Vector2 deltaPosition)
	{		
		Vector3 newPosition = new Vector3(
			position.x - Screen.width / 2,
			position.y - Screen.height / 2,
			spriteAim.cachedTransform.localPosition.z);
			
		float distance = Vector3.Distance(aimTransform.localPosition, newPosition);		
		// Moving the aim farther than the tolerance in one step widens the spread; for example
		// with a tolerance of 5, a move of 15 and a loss factor of 0.1, one times minPrecision is
		// added.
		if(distance > GameConstants.AccuracyLossTolerance) 
		{
			weapon.SetPrecision(weapon.currentPrecision + weapon.minPrecision[weapon.levelAccuracy] * ((distance - GameConstants.AccuracyLossTolerance) * weapon.precisionLossMoving[weapon.levelAccuracy]));
		}
		
		aimTransform.localPosition = newPosition;
		
		if(weapon.areaOfEffectDamage[weapon.levelDamage] != 0)
		{
			Ray ray = mainCamera.ScreenPointToRay(AimInputHandler.instance.aimPosition);			
			areaOfEffectTrigger.cachedTransform.localPosition = ray.origin;
			areaOfEffectTrigger.cachedTransform.eulerAngles = ray.direction;
		}
	}
		
	private void OnReloadStart(float timeStarted, float reloadDuration)
	{
		StartUpdateReloadProgressBar(timeStarted, reloadDuration);
		PlayReloadSound();
	}
	
	private void StartUpdateReloadProgressBar(float timeStarted, float reloadDuration)
	{
		StartCoroutine(UpdateReloadProgressBar(timeStarted, reloadDuration));
	}
	
	private void PlayReloadSound()
	{
		if(weapon.audioReload)
		{ 
			PlaySound(weapon.audioReload, false);
		}
	}
	
	/// <summary>
	/// The fill drops from 1 to 0 over the reload; with a 2 s reload, 0.5 s after timeStarted it is
	/// 0.75.
	/// </summary>
	public IEnumerator UpdateReloadProgressBar(float timeStarted, float reloadDuration)
	{
		reloadProgress.SetActiveRecursively(true);
		
		// Until the reload tutorial is marked done, the bar waits here each frame for the tutorial
		// to report a reload.
		if(GameKeys.GetTutorialReload() != 1)
		{
			TutorialManager.instance.TutorialReload(reloadTutorialArrowPivot, aimCamera);
			
			while(!TutorialManager.instance.tutorialReloaded)
			{
				TutorialManager.instance.tutorialReloaded = false;
				yield return new WaitForEndOfFrame();
			}
		}
		
		// Elapsed time is counted from timeStarted, so time spent waiting in the tutorial also
		// counts toward the reload.
		while(Time.time - timeStarted < reloadDuration)
		{		
			reloadProgressFill.fillAmount = Mathf.Clamp01(1 - ((Time.time - timeStarted)/ reloadDuration));
			yield return null;
		}	
		
		reloadProgress.SetActiveRecursively(false);		
	}
	
	private void UpdateAmmoHUD()
	{	
        if(labelAmmo)
        {
		    labelAmmo.text = weapon.currentCartridgeAmmo.ToString();
		}
		
		if(labelAmmoHUD)
		{
            labelAmmoHUD.text = weapon.currentCartridgeAmmo.ToString();
       	}
	}

	/// <summary>
	/// Keyboard keys trigger level completion, a grenade of the first listed kind, a shot and the
	/// aim mode toggle.
	/// </summary>
	private void Update() 
	{
		if(Input.GetKeyDown(KeyCode.Return))
		{			
			OnLevelCompleted();
		}
		
		if(Input.GetKeyDown(KeyCode.Space))
        {
	    	playerController.UseGranade(playerController.kindGranades[0]);
        }
		
		if(Input.GetKeyDown(KeyCode.A))
        {
			OnStartShooting();
        }
		
		if(Input.GetKeyDown(KeyCode.X))
		{
			ChangeAimControl();
		}
	}
	
	/// <summary>
	/// The four markers sit at minus x, plus x, plus y and minus y of the spread, one pair per
	/// axis.
	/// </summary>
	public void UpdateCurrentPrecision(Vector2 newPrecision)
	{
		aimPrecisionMarker[0].localPosition = new Vector3(-newPrecision.x, 0, 0);
		aimPrecisionMarker[1].localPosition = new Vector3(newPrecision.x, 0, 0);
		aimPrecisionMarker[2].localPosition = new Vector3(0, newPrecision.y, 0);
		aimPrecisionMarker[3].localPosition = new Vector3(0, -newPrecision.y, 0);

		float currentDistance 	= Vector2.Distance(weapon.currentPrecision, weapon.maxPrecision[weapon.levelAccuracy]);
		float minDistance		= Vector2.Distance(weapon.minPrecision[weapon.levelAccuracy], weapon.maxPrecision[weapon.levelAccuracy]) * 0.5f;
		// The ratio is 0 when the current precision equals maxPrecision and 1 at half the
		// min-to-max distance; Color.Lerp clamps it, so the markers run from green to white.
		float percentage 		= currentDistance / minDistance;
		
		for(int i = 0; i < aimPrecisionMarkerSprites.Length; i++)
		{
			if(aimPrecisionMarkerSprites[i] != null)
			{
				aimPrecisionMarkerSprites[i].color = Color.Lerp(Color.green, Color.white, percentage);
			}
		}
	}
	
	public void OnLevelCompleted()
	{
		OnStopShooting();
		
		// Level index 9 shows an outro for worlds 1 to 6 instead of ending the level here; any
		// other level goes straight to OnLevelSucceded.
		if(LevelManager.instance.selectedLevel == 9)
		{
			if(LevelManager.instance.selectedWorld == 1)
			{
				StoryManager.instance.ShowRioDayOutro();
			}
			
			if (LevelManager.instance.selectedWorld == 2) 
			{
				StoryManager.instance.ShowRioNightOutro ();
			} 
			if (LevelManager.instance.selectedWorld == 3) 
			{
				StoryManager.instance.ShowMexicoDayOutro ();
			} 
			if (LevelManager.instance.selectedWorld == 4) 
			{
				StoryManager.instance.ShowMexicoNightOutro ();
			} 
			if (LevelManager.instance.selectedWorld == 5) 
			{
				StoryManager.instance.ShowColombiaNightOutro ();
			} 
			if (LevelManager.instance.selectedWorld == 6) 
			{
				StoryManager.instance.ShowColombiaDayOutro();
			}
		}
		else
		{
			OnLevelSucceded();
		}
	}
	
	public void OnLevelSucceded()
	{		
		// The gameOver check makes success run only once and stops it after a failure.
		if(gameOver) {return;}
		
		OnLevelEnded();
		
		PlaySound(victorySound, false);
		
		// Stores the level after this one as progress; finishing level index 9 of world 1 also
		// unlocks world 2.
		GameKeys.SetWorldProgress(LevelManager.instance.selectedWorld, LevelManager.instance.selectedLevel + 1, false);
		if(LevelManager.instance.selectedWorld == 1 && LevelManager.instance.selectedLevel == 9)
		{
			GameKeys.SetWorldEnabled(2);
		}
		
		if(postMatch)
		{
			postMatch.SetActiveRecursively(true);		
			// Enemies killed is the stage total minus the enemies still left.
			postMatch.GetComponent<PostMatchController>().SetPostMatch(true, headshotScore, civilianPenalty, civilianSaveCash, WaveManager.instance.totalStageEnemies - WaveManager.instance.currentStageEnemies, 0, playerController.curHealth, totalHeadshots, extraCash);		
		}
	}
	
	public void OnDeath()
	{	
		Localization localization = Localization.instance;
		
		// Freezes the game and offers a revive item; accepting calls OnRevive and declining calls
		// OnLevelFailed.
		itemOffer.ShowOffer(
			localization.Get("revive_question"), 
			localization.Get("use"), 
			reviveInformation.itemID, 
			reviveInformation.price, 
			reviveInformation.itemBigIconName[0], 
			OnRevive,
			OnLevelFailed,
			false);	
		
		Time.timeScale = 0;
	}
	
	public void OnRevive()
	{
		// Restores full health, consumes one revive item and resumes time.
		playerController.SetHealth(playerController.maxHeath);
		GameKeys.SetItemAmount(reviveInformation.itemID, -1, false);
		
		Time.timeScale = 1;
	}
	
	public void OnLevelFailed()
	{		
		// Same guard as OnLevelSucceded, so only the first of the two end paths takes effect.
		if(gameOver) {return;}
		OnStopShooting();
		OnLevelEnded();
		
		PlaySound(defeatSound, false);
		
		if(postMatch)
		{
			postMatch.SetActiveRecursively(true);
			postMatch.GetComponent<PostMatchController>().SetPostMatch(false, headshotScore, civilianPenalty, civilianSaveCash, WaveManager.instance.totalStageEnemies - WaveManager.instance.currentStageEnemies, 0, playerController.curHealth, totalHeadshots, extraCash);		
		}
	}

	/// <summary>
	/// Stops the spawners and music, sets gameOver, saves the current weapon's total ammo under its
	/// key and hides the HUD.
	/// </summary>
	private void OnLevelEnded()
	{
		ItemSpawnManager.instance.FinishManager();
		WaveManager.instance.FinishManager();
		
		musicSource.Stop();
		
		gameOver = true;		
		GameKeys.SetWeaponAmmo(GameConstants.WeaponIDsPrefabs[GameKeys.GetSelectedWeapon()].Key, weapon.currentTotalAmmo, true);
		panelHUD.SetActiveRecursively(false);
	}
	
	private void LoadWeapon()
	{
		bool exist = false;
		int index = 0;
		
		string weaponName = GameConstants.WeaponIDsPrefabs[GameKeys.GetSelectedWeapon()].Value;
		// Linear search by name; if several weapons share the name, the last one found is used.
		for(int i = 0; i < createdWeapons.Count; i++)
		{
			if(createdWeapons[i].name == weaponName)
			{
				index = i;
				
				exist = true;
			}
		}
		
		if(!exist)
		{
			UnityEngine.Object weaponPrefab = Resources.Load("Weapons/" + weaponName);
			WeaponController newWeapon = ((GameObject) Instantiate(weaponPrefab)).GetComponent<WeaponController>();
			// Removes the "(Clone)" suffix so the name matches weaponName on later lookups.
			newWeapon.name = newWeapon.name.Replace("(Clone)", string.Empty);
			
			createdWeapons.Add(newWeapon);
			// A newly created weapon gets resetAmmo true; a reused one keeps its current ammo.
			SetWeapon(newWeapon, true);
		}
		else
		{
			SetWeapon(createdWeapons[index], false);
		}
		
		areaOfEffectTrigger.SetWeapon(weapon);
	}

	private void SetWeapon(WeaponController newWeapon, bool resetAmmo)
	{
		if(weapon != null)
		{
			// The old weapon's events are removed first so that it no longer updates the HUD or
			// the crosshair after the switch.
			weapon.OnStartReload -= OnReloadStart;
			weapon.OnSpentAmmo -= UpdateAmmoHUD;
			weapon.OnFinishReload -= UpdateAmmoHUD;
			weapon.OnPrecisionChange -= UpdateCurrentPrecision;
		}
		
		weapon = newWeapon;
		
		int weaponIndex = GameKeys.GetSelectedWeapon();
		
		weapon.OnStartReload += OnReloadStart;
		weapon.OnSpentAmmo += UpdateAmmoHUD;
		weapon.OnFinishReload += UpdateAmmoHUD;
		weapon.OnPrecisionChange += UpdateCurrentPrecision;
		// Upgrade levels are read from GameKeys using the key of the currently selected weapon
		// entry in WeaponIDsPrefabs.
		weapon.levelAccuracy = GameKeys.GetWeaponLevelAccuracy(GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
		weapon.levelDamage = GameKeys.GetWeaponLevelDamage(GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
		weapon.levelReloading = GameKeys.GetWeaponLevelReloading(GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
		weapon.levelClipSize = GameKeys.GetWeaponLevelClipSize(GameConstants.WeaponIDsPrefabs[weaponIndex].Key);
		
		weapon.currentTotalAmmo = 90000;
		if(resetAmmo == true)
		{
			weapon.SetAmmo(0);
		}		
		
		spriteAim.spriteName = weapon.spriteName;
		spriteAim.MakePixelPerfect();
		// The crosshair sprite is sized to the weapon sprite and scaled by the screen-height ratio
		// times 0.6; its offset uses the same ratio.
		spriteAim.cachedTransform.localScale *= Screen.height / GameConstants.UIScreenHeight * 0.6f;
		spriteAim.cachedTransform.localPosition = weapon.spriteOffset * (Screen.height / GameConstants.UIScreenHeight);
		
		// Each newly set weapon starts at its tightest spread for its accuracy level, which also
		// fires the precision event to update the markers.
		weapon.SetPrecision(weapon.minPrecision[weapon.levelAccuracy]);
		
		UpdateAmmoHUD();
	}
	
	private void RestartLevel()
	{
		// Reloads the current scene by name through LoadingManager.
		LoadingManager.instance.LoadLevel(Application.loadedLevelName);
	}
	
	public void NextLevel()
	{	
		LevelManager.instance.nextLevel = true;
		Quit();
	}
	
	private void Quit()
	{
		// Leaving a tutorial level marks the gameplay tutorial as finished before returning to the
		// main menu.
		if(LevelManager.instance.loadTutorial)
		{
			GameKeys.SetTutorialGameplayEnded();
		}
		
		LoadingManager.instance.LoadLevel("MainMenu");
	}
	
	private void MenuStore()
	{		
		LevelManager.instance.storePanel = true;
		LoadingManager.instance.LoadLevel("MainMenu");
	}
	
	private void PauseGame()
	{
		panelHUD.SetActiveRecursively(false);
		panelPause.SetActiveRecursively(true);
		
		// Pausing hides the HUD and freezes time until ResumeGame undoes both.
		Time.timeScale = 0;
	}
	
	private void ShowEquipments()
	{
		panelHUD.SetActiveRecursively(false);
		panelEquipment.SetActiveRecursively(true);
		panelEquipmentItems.SetActiveRecursively(true);
		panelEquipmentWeapons.SetActiveRecursively(true);
		
		// Refreshes the selection values before the panel shows, with time frozen while it is
		// open.
		equipmentSelectionManager.UpdateValues();
		
		Time.timeScale = 0;
	}
	
	private void HideEquipments()
	{
		panelEquipment.SetActiveRecursively(false);
		panelEquipmentItems.SetActiveRecursively(false);
		panelEquipmentWeapons.SetActiveRecursively(false);
		
		ActivateHUD();
		Time.timeScale = 1;
	}
	
	private void ResumeGame()
	{
		HideEquipments();
		ActivateHUD();
		panelPause.SetActiveRecursively(false);
		
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Saves the current weapon's total ammo under the previously selected key before the selection
	/// changes, since afterwards that key would point to the new weapon.
	/// </summary>
	private void SelectWeapon(int weaponIndex)
	{
        if (weapon != null)
        {
            GameKeys.SetWeaponAmmo(GameConstants.WeaponIDsPrefabs[GameKeys.GetSelectedWeapon()].Key, weapon.currentTotalAmmo, true);
        }

		GameKeys.SetSelectedWeapon(weaponIndex);
		
		LoadWeapon();
		equipmentSelectionManager.UpdateSelection(weaponIndex, currentPowerUpIndex);
		labelNoAmmo.enabled = false;
	}
	
	/// <summary>
	/// Finds the first item in the selection list with a matching ID; if none matches, nothing
	/// changes.
	/// </summary>
	public void SelectItem(string itemID)
	{
		for(int i = 0; i < equipmentSelectionManager.itemList.Length; i++)
		{
			if(equipmentSelectionManager.itemList[i].itemID == itemID)
			{
				SelectItem(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Items with a stored amount of zero or less are ignored, leaving the current power-up as it
	/// was.
	/// </summary>
	public void SelectItem(int item)
	{
		int itemAmount = GameKeys.GetItemAmount(equipmentSelectionManager.itemList[item].itemID);
		
		if(GameKeys.GetItemAmount(equipmentSelectionManager.itemList[item].itemID) > 0) 
		{				
			currentPowerUp = equipmentSelectionManager.itemList[item].GetComponent<PowerUpController>();
			
			int level = GameKeys.GetItemLevel(equipmentSelectionManager.itemList[item].itemID);
			iconCurrentPowerUp.spriteName = equipmentSelectionManager.itemList[item].itemIconName[level];
			iconCurrentPowerUp.MakePixelPerfect();
			
			buttonUseEquipment.SetActiveRecursively(true);
			
			labelEquipmentAmount.text = itemAmount.ToString();
			currentPowerUpIndex = item;
			equipmentSelectionManager.UpdateSelection(GameKeys.GetSelectedWeapon(), item);			
		}
	}
	
	private void UsePowerUp()
	{
		// Uses the item only if one is selected and the player still owns at least one, then shows
		// the remaining amount.
		if(currentPowerUp != null && GameKeys.GetItemAmount(currentPowerUp.GetComponent<ItemInformation>().itemID) > 0)
		{
			currentPowerUp.UsePowerUp();
		
			string itemID = currentPowerUp.GetComponent<ItemInformation>().itemID;
			GameKeys.SetItemAmount(itemID, -1, false);
			
			labelEquipmentAmount.text = GameKeys.GetItemAmount(itemID).ToString();
		}
	}
	
	public void ActivatePowerUpEffect(int index)
	{
		powerUpEffects[index].Play();
	}
	
	/// <summary>
	/// Clears the selected power-up, so UsePowerUp does nothing until SelectItem picks one again.
	/// </summary>
	private void DisableEquipmentButton()
	{	
		currentPowerUp = null;		
		buttonUseEquipment.SetActiveRecursively(false);
	}
	
	public void HeadShot(Vector3 position)
	{
		// The fixed z of 10 sets how deep the floating score text is placed for this and the other
		// score popups.
		position.z = 10;
		headshotPointsLabel.text = "+" + GameConstants.HeadShotPoints;
		
		headshotAccurateLabel.text = Localization.instance.Get("headshot");
		headshotAccurateLabel.color = Color.red;
			
		headshotScore += GameConstants.HeadShotPoints;	
		totalHeadshots++;
		
		headshotEffect.StartEffect(position);
	}
	
	public void CivilianDead(Vector3 position)
	{
		position.z = 10;
		headshotPointsLabel.text = string.Empty;
		
		headshotAccurateLabel.text = "-" + GameConstants.CivilianPenalty;
		headshotAccurateLabel.color = Color.red;
			
		// Subtracts from the running penalty, so it grows more negative with each civilian death.
		instance.civilianPenalty -= GameConstants.CivilianPenalty;
		
		headshotEffect.StartEffect(position);
	}
	
	public void AccurateShot(Vector3 position)
	{
		position.z = 10;
		headshotPointsLabel.text = "+" + GameConstants.AccurateShotPoints;
		
		headshotAccurateLabel.text = Localization.instance.Get("accurate");
		headshotAccurateLabel.color = Color.green;
			
		// Accurate shots add to the same running score as headshots but do not count toward
		// totalHeadshots.
		headshotScore += GameConstants.AccurateShotPoints;		
		
		headshotEffect.StartEffect(position);
	}
	
	public void PowerUpCollectedAmount(Vector3 position, int amount)
	{
		position.z = 10;
		// Shows only the amount collected; the accuracy text is cleared.
		headshotPointsLabel.text = "+" + amount;
		
		headshotAccurateLabel.text = string.Empty;	
		
		headshotEffect.StartEffect(position);
	}
	
	public void ReloadStart()
	{
		weapon.ReloadStart();
	}
	
	public void SetExtraCash(int cash)
	{
		extraCash += cash;
	}
}
