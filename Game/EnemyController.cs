/*
 * Drives one enemy through a repeating cycle. Activate places it at a spawn point and starts Move
 * toward the end point, while PrepareToTaunt fills the progress bar. Taunt then calls
 * PrepareToShoot, whose PreparingToShoot countdown either fires Shoot or schedules CallBackup.
 * Both of those lead to RestartRoutine, which uses enemyBehaviour to choose the next step: taunt
 * again, retreat and return, or hop to another spawn point. SetHealth, Stun and Smoke interrupt
 * the cycle from outside: the shared stunned flag pauses movement and the countdown, and
 * missChance lowers the odds of hitting the player.
 */
using UnityEngine;
using System.Collections;

public class EnemyController : MonoBehaviour {
	
	/// <summary>
	/// Selects the branch RestartRoutine takes after each shot or backup call. CIVILIAN never
	/// shoots; it walks back after delayToShoot and counts as saved.
	/// </summary>
	public enum ENEMY_BEAHVIOUR {
		REGULAR,
		RETREAT,
		RETREAT_RANDOM,
		RETREAT_AFTER_CALLBACKUP,
		RETREAT_RANDOM_AFTER_CALLBACKUP,
		CIRCULAR_MOVEMENT,
		PING_PONG_MOVEMENT,
		CIVILIAN,
	}
		
	//Basic Configs
	public ENEMY_BEAHVIOUR enemyBehaviour;
	/// <summary>
	/// Maximum health. Activate copies it into curHealth, and the life bar shows curHealth/health.
	/// </summary>
	public float health = 50f;
	public float damage = 10f;
	public float speed = 5f;
	public int score = 1;
	
	/// <summary>
	/// When true, Activate only shows the taunt sprite and skips the taunt and shoot cycle, and a
	/// civilian reaching its end point does not start CivilianRoutine.
	/// </summary>
	public bool manualStart = false;
	
	//Call for Backup
	public float delayCallBackup = 1f;
	/// <summary>
	/// Percent compared with Random.Range(0,101) at the start of each shoot cycle. With 30, rolls
	/// 0..29 out of 0..100 call backup, which is 30 chances in 101.
	/// </summary>
	public float chanceCallBackup = 30f;
	/// <summary>
	/// Each entry is passed to CreateEnemyForType on a backup call, so a type listed twice spawns
	/// two enemies.
	/// </summary>
	public int[] enemisTypeCallBackup;
	
	//Mobile
	public float delayToChangePoint = 0.5f;
	
	//Shoot configs
	public float delayToShoot = 5.0f; //seconds
	/// <summary>
	/// Time for the taunt bar in PreparingToTaunt to fill from 0 to 1 before Taunt runs.
	/// </summary>
	public float delayBeforePreparingToShoot = 1.0f; //seconds
	public float delayToRecoverFromHit = 0.5f; //seconds
	/// <summary>
	/// Wait after a retreat before the enemy reappears at a spawn start point.
	/// </summary>
	public float hiddenRetreatTime = 2f; //seconds
			
	//Sprite settings
	public string sprite_shoot = "enemy01_shooting";
	/// <summary>
	/// These names are looked up in the atlas by SetSpriteCoordinates. sprite_shoot and
	/// sprite_taunt also decide which collider group is enabled.
	/// </summary>
	public string sprite_taunt = "enemy01_tease";
	public string sprite_hit = "enemy01_hit";
	public string sprite_dead = "enemy01_dead";
	
	//Private members
	Transform myTransform;
	Transform mySpriteTransform;
	/// <summary>
	/// The spawn point this enemy occupies. SwitchSpawnPoint and MoveToNextPoint swap it and update
	/// the beingUsed flags.
	/// </summary>
	SpawnPointController currentSpawnPoint;
		
	//Pivots
	public Transform pivot;
	public Transform centerOffsetPivot;
	public Transform shootProgressPivot;
	
	//Shooting progress bar
	public UISlider shootProgressBarPrefab;
	/// <summary>
	/// Created in Awake from the prefab. Without it, PrepareToTaunt taunts at once and
	/// PreparingToShoot ends without shooting.
	/// </summary>
	UISlider shootProgressBar;
	UIFilledSprite foregroundShootProgressBar;
	
	//Life Bar
	UISlider lifeBar;
	/// <summary>
	/// Found under the progress bar in Awake, so these exist only when that bar does.
	/// </summary>
	UIFilledSprite lifeBarForeground;
	UISlicedSprite lifeBarBackground;
	
	//Store enemies states
	bool movingBackward = false;
	/// <summary>
	/// Rolled once per shoot cycle in PreparingToShoot and cleared after the cycle ends.
	/// </summary>
	bool callBackup = false;
	/// <summary>
	/// Set by CallBackup. It lets the *_AFTER_CALLBACKUP behaviours retreat once, and is cleared
	/// when they start moving forward again.
	/// </summary>
	bool retreatCallBackup = false;
	
	//Misc
	int curSpawnPointIndex;
	/// <summary>
	/// Direction flag for PING_PONG_MOVEMENT; when true, the spawn point index counts down.
	/// </summary>
	bool invertDirection = false;
	/// <summary>
	/// True while Move runs; CivilianRoutine polls it.
	/// </summary>
	bool isMoving = false;
	bool stunned = false;
	float curHealth;
	
	/// <summary>
	/// Longest stun requested so far. Stun only raises it and this class never lowers it.
	/// </summary>
	float timeStunned;
	/// <summary>
	/// Like timeStunned, this is only ever raised, by Smoke.
	/// </summary>
	float timeSmoked;
	/// <summary>
	/// Percent of shots that miss, compared in Shoot against a roll of 0..99; it is 0 outside
	/// smoke.
	/// </summary>
	float missChance;
	/// <summary>
	/// Time.time when the current taunt or shoot bar began filling, shared by PreparingToTaunt and
	/// PreparingToShoot.
	/// </summary>
	float prepareToShootStart;
	
	public Transform tutorialArrowPivot;
	
	//Audio
	public AudioClip shootSound;
	public AudioClip woundedSound;
	
	void Awake () {
		myTransform = transform;
		// The renderer draws from the atlas material; SetSpriteCoordinates later picks a sprite by
		// changing the texture offset and scale.
		myRenderer.material = atlas.spriteMaterial;
		mySpriteTransform = myRenderer.transform;
		
		//Instatiate
		if(shootProgressBarPrefab != null && shootProgressPivot != null) {
			shootProgressBar = (UISlider)Instantiate(shootProgressBarPrefab,shootProgressPivot.position,shootProgressPivot.rotation);
		}
		if(shootProgressBar) {
			// Parenting makes the bar follow the enemy's position and scale.
			shootProgressBar.transform.parent = myTransform;
			foregroundShootProgressBar = shootProgressBar.foreground.GetComponent<UIFilledSprite>();
			
			//Get Life Bar object
			lifeBar = shootProgressBar.transform.FindChild("LifeBar").GetComponent<UISlider>();
			lifeBarForeground = lifeBar.GetComponentInChildren<UIFilledSprite>();
			lifeBarBackground = lifeBar.GetComponentInChildren<UISlicedSprite>();
		}
		
		//If pivots don't are the same
		AdjustOffset();
		
		//Create Shoot Effect
		if(shootEffectPrefab != null) {
			// One particle system per muzzle position, parented to it and moved to local z -1
			// relative to it.
			shootEffect = new ParticleSystem[shootEffectPosition.Length];
			for(int i=0;i < shootEffectPosition.Length;i++) {
				if(shootEffectPosition != null) {
					shootEffect[i] = (ParticleSystem)Instantiate(shootEffectPrefab,shootEffectPosition[i].position,shootEffectPosition[i].rotation);
					shootEffect[i].transform.parent = shootEffectPosition[i];
					Vector3 temp = shootEffect[i].transform.localPosition;
					temp.z = -1f;
					shootEffect[i].transform.localPosition = temp;
				}
			}
		}
		
		// A pool of audio sources that PlaySound cycles through, so a new sound does not cut off
		// one still playing on another source.
		audioSource = new AudioSource[totalAudioSources];
		for(int i=0; i<totalAudioSources; i++) {
			audioSource[i] = this.gameObject.AddComponent<AudioSource>();
			audioSource[i].playOnAwake = false;
		}
	}
	
	/// <summary>
	/// Shifts pivot by minus the gap between centerOffsetPivot and pivot. With pivot at (0,0,0) and
	/// centerOffsetPivot at (1,2,0), pivot moves to (-1,-2,0). pivot must be set whenever
	/// centerOffsetPivot is.
	/// </summary>
	void AdjustOffset() {
		if(centerOffsetPivot != null) {
			Vector3 difference = centerOffsetPivot.position - pivot.position;
			pivot.position -= difference;
		}
	}
	
	/// <summary>
	/// Plays woundedSound only for negative values (damage) when asked, then applies the change.
	/// </summary>
	public void SetHealth(float healthValue, bool playSound) {
		if(playSound && healthValue < 0f)
		{
			PlaySound(woundedSound,false);
		}
		SetHealth(healthValue);
	}
	
	/// <summary>
	/// healthValue is added to curHealth: negative values damage and positive values heal, with no
	/// upper cap here.
	/// </summary>
	public void SetHealth(float healthValue) {
		curHealth += healthValue;
		if(curHealth <= 0) {
			if (enemyBehaviour == ENEMY_BEAHVIOUR.CIVILIAN)
			{
				GameManager.instance.CivilianDead(transform.position);	
			}
			// At zero or below, the dead sprite shows, the shoot countdown stops and Deactivate
			// runs half a second later.
			SetSpriteCoordinates(sprite_dead);
			StopCoroutine("PreparingToShoot");
			Invoke("Deactivate",0.5f);
		}
		else {
			// A surviving enemy shows the hit sprite; non-civilians restart the taunt cycle after
			// delayToRecoverFromHit.
			SetSpriteCoordinates(sprite_hit);
			StopCoroutine("PreparingToShoot");
			//Prepare tro taunt after recovering from hit
			if (enemyBehaviour != ENEMY_BEAHVIOUR.CIVILIAN) {
				Invoke("PrepareToTaunt",delayToRecoverFromHit);
			}
		}
		//Update Life Bar
		if(lifeBar) {		
			// While alive, the bar never drops below 10%: 3 of 50 gives 0.06, which is clamped up
			// to 0.1. At 0 or below it shows 0.
			lifeBar.sliderValue =  Mathf.Clamp(curHealth/health,curHealth > 0 ? 0.1f : 0f,1f);
			if(GameConstants.LifeBarFade) {
				// Restarting the fade keeps the bar fully visible for a fresh delay after each
				// hit.
				StopCoroutine("FadeLifeBar");
				StartCoroutine("FadeLifeBar");
			}
		}
	}
	
	/// <summary>
	/// Shows both sprites at full alpha, waits LifeBarFadeDelay, then lowers alpha by
	/// Time.deltaTime each frame, so the fade takes about one second.
	/// </summary>
	public IEnumerator FadeLifeBar() {
		lifeBarForeground.alpha = 1f;
		lifeBarBackground.alpha = 1f;
		yield return new WaitForSeconds(GameConstants.LifeBarFadeDelay);
		while(lifeBarForeground.alpha > 0f) {
			lifeBarForeground.alpha -= Time.deltaTime;
			lifeBarBackground.alpha -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
	}
	
	//Stunned, smoke and others
	public void Stun(float stunDuration) {
		// A shorter stun during a longer one keeps the longer duration, but the wait restarts from
		// now.
		if(timeStunned < stunDuration) {
			timeStunned = stunDuration;
		}
		stunned = true;
		StopCoroutine("StunRoutine");
		StartCoroutine("StunRoutine");
	}
	
	/// <summary>
	/// While stunned is true, Move, MoveToNextPoint and PreparingToShoot hold their progress.
	/// </summary>
	IEnumerator StunRoutine() {
		yield return new WaitForSeconds(timeStunned);
		stunned = false;
		yield break;
	}
	
	/// <summary>
	/// Keeps the longest duration seen, but replaces the miss chance with the newest value;
	/// SmokeRoutine sets it back to 0 when the time is up.
	/// </summary>
	public void Smoke(float smokeDuration, float smokeMissChance) {
		if(timeSmoked < smokeDuration) {
			timeSmoked = smokeDuration;
		}
		missChance = smokeMissChance;
		StopCoroutine("SmokeRoutine");
		StartCoroutine("SmokeRoutine");
	}
	
	IEnumerator SmokeRoutine() {
		yield return new WaitForSeconds(timeSmoked);
		missChance = 0f;
		yield break;
	}
	
	/// <summary>
	/// StartCoroutine cannot run on an inactive object, so the countdown is started only when the
	/// object is active.
	/// </summary>
	public void PrepareToShoot() {
		SetSpriteCoordinates(sprite_shoot);
		//Set time to ready to shoot
		prepareToShootStart = Time.time;
		StopCoroutine("PreparingToShoot");
		if(gameObject.active) {
			StartCoroutine("PreparingToShoot");
		}
	}
	
	/// <summary>
	/// Reads the sprite rectangle twice: in texture coordinates to set the material's UV scale and
	/// offset, then in pixels to size the quad. A 64x128 sprite gives a local scale of 64x128 times
	/// EnemyScale. The atlas is left in Pixels mode afterwards.
	/// </summary>
	public void SetSpriteCoordinates(string spriteName) {
		
		//Bind coordinates for texture
		atlas.coordinates = UIAtlas.Coordinates.TexCoords;
		Rect uvCoordinates = atlas.GetSprite(spriteName).outer;
		myRenderer.material.mainTextureScale = new Vector2(uvCoordinates.width,uvCoordinates.height);
		myRenderer.material.mainTextureOffset = new Vector2(uvCoordinates.x,uvCoordinates.y);
				
		//Set mesh size based on pixels sprite size
		atlas.coordinates = UIAtlas.Coordinates.Pixels;
		uvCoordinates = atlas.GetSprite(spriteName).outer;
		mySpriteTransform.localScale = new Vector3(uvCoordinates.width,uvCoordinates.height,1f) * GameConstants.EnemyScale;
		
		//Deactivate colliders if has
		if(colliderGroupShoot) {
			colliderGroupShoot.SetActiveRecursively(false);
		}
		if(colliderGroupTaunt) {
			colliderGroupTaunt.SetActiveRecursively(false);
		}
		
		//Check if has collider and activate based on sprite used
		if(colliderGroupShoot && spriteName == sprite_shoot) {
			colliderGroupShoot.SetActiveRecursively(true);
		}
		else if(colliderGroupTaunt && spriteName == sprite_taunt) {
			colliderGroupTaunt.SetActiveRecursively(true);
		}
	}
	
	public UIAtlas atlas;
	public Renderer myRenderer;
	public GameObject colliderGroupShoot;
	public GameObject colliderGroupTaunt;
	public ParticleSystem shootEffectPrefab;
	public Transform[] shootEffectPosition;
	/// <summary>
	/// Created in Awake, one per shootEffectPosition; stays null when no prefab is set.
	/// </summary>
	ParticleSystem[] shootEffect;
	
	int totalAudioSources = 1; 	//necessary if shooting with several bullets simultaneously (shot gun)
	/// <summary>
	/// Index of the source PlaySound uses next; it wraps back to 0.
	/// </summary>
	int currentAudioSource;
	AudioSource[] audioSource;
	
	void Shoot() {
		//Damage player unless the shot misses
		PlaySound(shootSound,false);
		// The player is hit when a roll of 0..99 is at least missChance. With missChance 30, rolls
		// 30..99 hit, which is 70 percent.
		if(Random.Range(0,100) >= missChance) {
			GameManager.instance.ShootPlayer(damage);
		}
		if(shootEffect != null) {
			foreach(ParticleSystem shootPart in shootEffect) {
				if(shootPart != null) {
					shootPart.Play();
				}
			}
		}
		
		// The next step of the behaviour starts 0.25 s after the shot, through RestartRoutine.
		Invoke("RestartRoutine",0.25f);
	}
	
	/// <summary>
	/// Resets per-spawn state, scales the enemy by the spawn point's scaleFactor and moves it from
	/// the start point to the end point. The taunt cycle runs at the same time as that move.
	/// </summary>
	public void Activate(SpawnPointController spawnPoint) {
		//Reset healt
		curHealth = health;
		stunned = false;
		missChance = 0f;
		if(lifeBar) {
			lifeBar.sliderValue = curHealth/health;
			if(GameConstants.LifeBarFade) {
				// With fading on, the life bar stays hidden until the first hit.
				lifeBarForeground.alpha = 0f;
				lifeBarBackground.alpha = 0f;
			}
		}
		currentSpawnPoint = spawnPoint;
		
		//Scale object
		myTransform.localScale = new Vector3(currentSpawnPoint.scaleFactor,currentSpawnPoint.scaleFactor,currentSpawnPoint.scaleFactor);
		if(shootProgressBar) {
			shootProgressBar.sliderValue = 0f;
		}
		if(manualStart) {
			SetSpriteCoordinates(sprite_taunt);
		}
		else {
			PrepareToTaunt();
		}
		myTransform.position = currentSpawnPoint.startPoint.position;
		this.curSpawnPointIndex = currentSpawnPoint.myIndex;
		StartCoroutine(Move(currentSpawnPoint.endPoint.position,false));
	}
	
	/// <summary>
	/// Cancels any shoot countdown. With a progress bar, it fills the bar over
	/// delayBeforePreparingToShoot before calling Taunt; without one, it taunts at once.
	/// </summary>
	public void PrepareToTaunt() {
		StopCoroutine("PreparingToShoot");
		SetSpriteCoordinates(sprite_taunt);
		//Set time taunt start
		if(shootProgressBar) {
			shootProgressBar.gameObject.SetActiveRecursively(true);
			shootProgressBar.sliderValue = 0f;
			StartCoroutine("PreparingToTaunt");
		}
		else {
			Taunt();
		}
	}
	
	IEnumerator PreparingToTaunt() {
		//Set time to ready to shoot
		this.prepareToShootStart = Time.time;
		while(shootProgressBar.sliderValue < 1f) {
			// Fill runs from 0 to 1: with a delay of 1 s, 0.4 s after the start the bar shows 0.4.
			shootProgressBar.sliderValue = Mathf.Clamp01((Time.time - prepareToShootStart) / delayBeforePreparingToShoot);
			yield return 0;
		}
		//Deactivate ShootingProgress
		shootProgressBar.gameObject.SetActiveRecursively(false);
		Taunt();
	}
	
	/// <summary>
	/// Civilians only show the taunt sprite; every other behaviour goes straight into the shoot
	/// countdown.
	/// </summary>
	public void Taunt() {
		SetSpriteCoordinates(sprite_taunt);
		if (enemyBehaviour != ENEMY_BEAHVIOUR.CIVILIAN) {
			PrepareToShoot();
		}
	}
	
	/// <summary>
	/// Chooses the step after a shot, a backup call or a finished backward Move. RETREAT types
	/// alternate: the first call moves the enemy back, and when Move ends with movingBackward set,
	/// it calls here again and the enemy comes forward. The *_AFTER_CALLBACKUP types do this only
	/// once retreatCallBackup is set. CIVILIAN has no case here.
	/// </summary>
	void RestartRoutine() {
		switch(enemyBehaviour) {	
		case ENEMY_BEAHVIOUR.REGULAR:
			Taunt();
			break;
			
		case ENEMY_BEAHVIOUR.RETREAT:
			if(movingBackward) {
				//Set in the same spawn point
				StartCoroutine(PrepareToMoveForward());
			}
			else {
				MoveBackward();
			}
			break;
			
		case ENEMY_BEAHVIOUR.RETREAT_RANDOM:
			if(movingBackward) {
				//Change spawnpoint position to another in the same distance
				SwitchSpawnPoint();
				StartCoroutine(PrepareToMoveForward());
			}
			else {
				MoveBackward();
			}
			break;
			
		case ENEMY_BEAHVIOUR.RETREAT_AFTER_CALLBACKUP:
			if(retreatCallBackup) {
				if(movingBackward) {
					//Set in the same spawn point
					retreatCallBackup = false;
					StartCoroutine(PrepareToMoveForward());
				}
				else {
					MoveBackward();
				}
			}
			else {
				Taunt();
			}
			break;
			
		case ENEMY_BEAHVIOUR.RETREAT_RANDOM_AFTER_CALLBACKUP:
			if(retreatCallBackup) {
				if(movingBackward) {
					//Change spawnpoint position to another in the same distance
					retreatCallBackup = false;
					SwitchSpawnPoint();
					StartCoroutine(PrepareToMoveForward());
				}
				else {
					MoveBackward();
				}
			}
			else {
				Taunt();
			}
			break;
			
		case ENEMY_BEAHVIOUR.CIRCULAR_MOVEMENT:
		case ENEMY_BEAHVIOUR.PING_PONG_MOVEMENT:
			StartCoroutine(MoveToNextPoint());
			break;
		}
	}
	
	/// <summary>
	/// Frees the current spawn point and claims a random one at the same depth, so the enemy comes
	/// back somewhere else at the same distance.
	/// </summary>
	void SwitchSpawnPoint() {
		currentSpawnPoint.beingUsed = false;
		currentSpawnPoint = WaveManager.instance.GetRandomSpawnPointForDistance(currentSpawnPoint.myDistance);
		currentSpawnPoint.beingUsed = true;
		currentSpawnPoint.CurrentEnemy = this;
	}
	
	/// <summary>
	/// After hiddenRetreatTime, the after-backup types wait until totalEnemiesAlive is 1 or less.
	/// The enemy is then rescaled, placed at the start point and walks to the end point while
	/// taunting.
	/// </summary>
	IEnumerator PrepareToMoveForward() {
		//Wait time to move in spawn point
		yield return new WaitForSeconds(hiddenRetreatTime);
		//Wait till no other enemies are active
		if(enemyBehaviour == ENEMY_BEAHVIOUR.RETREAT_AFTER_CALLBACKUP || enemyBehaviour == ENEMY_BEAHVIOUR.RETREAT_RANDOM_AFTER_CALLBACKUP) {
			while(WaveManager.instance.totalEnemiesAlive > 1) {
				yield return null;
			}
		}
		//Move Forward
		myTransform.localScale = new Vector3(currentSpawnPoint.scaleFactor,currentSpawnPoint.scaleFactor,currentSpawnPoint.scaleFactor);
		myTransform.position = currentSpawnPoint.startPoint.position;
		Taunt();
		StartCoroutine(Move(currentSpawnPoint.endPoint.position,false));
		yield break;
	}
	
	/// <summary>
	/// Uses the retreat point when one is set, otherwise the start point. backward=true makes Move
	/// finish through RestartRoutine or CivilianSaved.
	/// </summary>
	void MoveBackward() {
		if(currentSpawnPoint.retreatPoint) {
			StartCoroutine(Move(currentSpawnPoint.retreatPoint.position,true));
		}
		else {
			StartCoroutine(Move(currentSpawnPoint.startPoint.position,true));
		}
	}
	
	/// <summary>
	/// Cancels pending Invoke calls and all coroutines so no timer fires on a removed enemy, then
	/// tells the wave manager and the spawn point.
	/// </summary>
	public void Deactivate() {
		CancelInvoke();
		StopAllCoroutines();
		WaveManager.instance.OnEnemyKilled();
		currentSpawnPoint.DeactivateEnemy();
	}

	/// <summary>
	/// Spawns one enemy per listed type and marks retreatCallBackup for the after-backup
	/// behaviours. It continues through RestartRoutine instead of shooting.
	/// </summary>
	void CallBackup() {
		retreatCallBackup = true;
		
		foreach(int enemyType in enemisTypeCallBackup) {
			WaveManager.instance.CreateEnemyForType(enemyType);
		}
		RestartRoutine();
	}
	
	IEnumerator PreparingToShoot() {
		float tempTime = 0f;
		float timeWhenStunned = -1f;
		float delayTimer = 0f;
		if(shootProgressBar) {
			//Check if will Call backup if not killed
			if(Random.Range(0,101) < chanceCallBackup) {
				callBackup = true;
				// A magenta bar marks a cycle that ends in a backup call rather than a shot.
				foregroundShootProgressBar.color = Color.magenta;
			}else {
				foregroundShootProgressBar.color = Color.red;
			}
			while(delayTimer < 1f) {
				//Check if has been stunned and pause for a while
				if(!stunned) {
					// Progress is elapsed time minus time spent stunned, divided by delayToShoot.
					delayTimer = Mathf.Clamp01(((Time.time - prepareToShootStart) - tempTime) / delayToShoot);
					timeWhenStunned = -1f;
				}
				else {
					//Store the moment it was stunned, less the stunned time already counted
					if(timeWhenStunned < 0f) {
						// Example with delayToShoot 5: a stun at 2 s elapsed stores 2; still
						// stunned at 3.5 s, tempTime is 1.5; at 4 s, free again, progress is (4 -
						// 1.5) / 5 = 0.5. A second stun at 5 s stores 5 - 1.5 = 3.5, so tempTime
						// keeps growing from 1.5.
						timeWhenStunned = Time.time - prepareToShootStart - tempTime;
					}
					// tempTime holds the total stunned time of this cycle, earlier stuns included.
					tempTime = (Time.time - prepareToShootStart) - timeWhenStunned;
				}
				yield return 0;
			}
			// Both paths end in RestartRoutine: through CallBackup, or through Shoot's delayed
			// Invoke.
			if(callBackup) {
				Invoke("CallBackup",delayCallBackup);
			}
			else {
				Shoot();
			}
			callBackup = false;		
		}
		yield break;
	}
	
	/// <summary>
	/// CIRCULAR_MOVEMENT wraps the index: with 4 points, 3 goes to 0. PING_PONG_MOVEMENT bounces:
	/// with 4 points, it runs 1, 2, 3, flips, runs 2, 1, 0, then flips again.
	/// </summary>
	IEnumerator MoveToNextPoint() {
		yield return new WaitForSeconds(delayToChangePoint);
		switch(enemyBehaviour) {
		case ENEMY_BEAHVIOUR.CIRCULAR_MOVEMENT:
			curSpawnPointIndex ++;
			if(curSpawnPointIndex >= WaveManager.instance.spawnPointDepth[currentSpawnPoint.myDistance].spawnPoints.Length) {
				curSpawnPointIndex = 0;
			}
			break;
		case ENEMY_BEAHVIOUR.PING_PONG_MOVEMENT:
			if(invertDirection) {
				curSpawnPointIndex --;
				if(curSpawnPointIndex <= 0) {
					invertDirection = false;
				}
			}
			else {
				curSpawnPointIndex ++;
				if(curSpawnPointIndex >= WaveManager.instance.spawnPointDepth[currentSpawnPoint.myDistance].spawnPoints.Length-1) {
					invertDirection = true;
				}				
			}
			break;
		}
		
		SpawnPointController nextSpawnPoint = WaveManager.instance.spawnPointDepth[currentSpawnPoint.myDistance].spawnPoints[curSpawnPointIndex];
		// Waits until the target point is free; the old point is released only after that.
		while(nextSpawnPoint.beingUsed) {
			yield return new WaitForEndOfFrame();
		}
		
		//Change spawn point
		currentSpawnPoint.beingUsed = false;
		nextSpawnPoint.beingUsed = true;
		nextSpawnPoint.CurrentEnemy = this;
		currentSpawnPoint = nextSpawnPoint;
		
		//Move to next point
		Vector3 finalPosition = nextSpawnPoint.endPoint.position;
		Vector3 direction = Vector3.Normalize(finalPosition - myTransform.position);
		// Steps a fixed distance of speed per frame while not stunned, and stops once within speed
		// of the target without snapping onto it.
		while(Vector3.Distance(myTransform.position,finalPosition) > speed) {
			if(!stunned) {
				myTransform.position += direction * speed;
			}
			yield return null;
		}
		Taunt();
	}
	
	/// <summary>
	/// Move starts this while isMoving is still true, so the first check waits at least 0.1 s.
	/// After delayToShoot the civilian walks back, and arriving there counts as saved.
	/// </summary>
	IEnumerator CivilianRoutine() {
		
		//Wait to be in position
		while(isMoving) {
			yield return new WaitForSeconds(0.1f);
		}
		
		//Wait sometime before execute
		yield return new WaitForSeconds(delayToShoot);
		MoveBackward();
	}
	
	/// <summary>
	/// Deactivates first, then credits the save: the tutorial gets a callback, otherwise
	/// civilianSaveCash grows by CivilianCash.
	/// </summary>
	void CivilianSaved() {
		Deactivate();
		if (LevelManager.instance.loadTutorial)
		{
			TutorialManager.instance.CivilianSaved();
		}
		else {
			GameManager.instance.civilianSaveCash += GameConstants.CivilianCash;
		}
	}
	
	/// <summary>
	/// Steps toward finalPosition until the distance stops shrinking, so the loop ends one frame
	/// after reaching or passing the target. The step is speed*timeScale*50*deltaTime: speed 5 at
	/// 50 fps with timeScale 1 gives 5 units per frame. While stunned the distance stays equal, so
	/// the loop keeps waiting.
	/// </summary>
	IEnumerator Move(Vector3 finalPosition, bool backward) {
		isMoving = true;
		Vector3 direction = Vector3.Normalize(finalPosition - myTransform.position);
		float previousDistance = Vector3.Distance(myTransform.position,finalPosition);
		float distance = Vector3.Distance(myTransform.position,finalPosition);
		while(previousDistance >= distance) {
			previousDistance = Vector3.Distance(myTransform.position,finalPosition);
			if(!stunned) {
				myTransform.position += (direction * speed * Time.timeScale * 50f) * Time.deltaTime;
				// movingBackward is recorded only on frames that actually move, so a Move that
				// starts while stunned keeps the old value until its first step.
				movingBackward = backward;
			}
			yield return null;
			distance = Vector3.Distance(finalPosition,myTransform.position);
		}
		if(movingBackward) {
			if (enemyBehaviour == ENEMY_BEAHVIOUR.CIVILIAN) {
				CivilianSaved();
			}
			else {
				RestartRoutine();
			}
		}
		else if(enemyBehaviour == ENEMY_BEAHVIOUR.CIVILIAN && !manualStart) {
			StartCoroutine("CivilianRoutine");
		}
		isMoving = false;
		yield break;
	}
	
	/// <summary>
	/// Null clips are ignored. Otherwise sources are used in turn: with 3 sources, calls use 0, 1,
	/// 2, 0.
	/// </summary>
	public void PlaySound(AudioClip sound,bool loop) {
		if(sound == null) { return; }
		
		AudioManager.PlaySound(sound,audioSource[currentAudioSource],loop);
		this.currentAudioSource++;
		if(currentAudioSource >= audioSource.Length) {
			currentAudioSource = 0;
		}
	}
}
