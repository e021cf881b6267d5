/*
 * Runs the tutorial as a step machine: curPass holds the step, TutorialSteps performs that step's
 * entry actions, and NextStep moves on by one. Start picks the full tutorial, the initial-ammo
 * notice or the equipment-bars walkthrough. TutorialReload can interrupt any step, and prevPass
 * holds that step so it can resume later. Steps advance on enemy deaths seen by polling
 * coroutines, on aim movement seen in Update, or through CivilianSaved. Balloons block shooting
 * while shown.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// NextStep adds one, so the values give the sequence: WELCOME1 through START_GAME,
	/// INITIAL_AMMO to INITIAL_AMMO_RECEIVED, RELOAD_TUTORIAL to RELOAD_FINISHED, and
	/// EQUIP_TUTORIAL through BARS_TUTORIAL_ENDED. Steps with no case in TutorialSteps are entered
	/// by setting curPass directly.
	/// </summary>
	private const int WELCOME1 = 0;
	private const int WELCOME2 = 1;
	private const int PREPARE = 2;
	private const int AIM_EXERCISE = 3;
	private const int SHOOT_EXERCISE = 4;
	private const int ENEMY_WAITING = 5;
	private const int ENEMY_LESSON = 6;
	private const int ENEMY_MOVING = 7;
	private const int ENEMY_HEADSHOT_LESSON = 8;
	private const int ENEMY_HEADSHOT = 9;
	private const int CIVILIAN_LESSON = 10;
	private const int CIVILIAN_MOVING = 11;
	private const int PREPARE_WAVE = 12;
	private const int WAVE1 = 13;
	private const int WAVE2 = 14;
	private const int FINISHED = 15;
	private const int START_GAME = 16;
	private const int INITIAL_AMMO = 17;
	private const int INITIAL_AMMO_RECEIVED = 18;
	private const int RELOAD_TUTORIAL = 19;
	private const int RELOAD_FINISHED = 20;
	private const int EQUIP_TUTORIAL = 21;
	private const int BARS_TUTORIAL1 = 22;
	private const int BARS_TUTORIAL2 = 23;
	private const int BARS_TUTORIAL_ENDED = 24;
	
	public static TutorialManager instance;
	
	public Camera hudCamera;
	public GameObject captainObject;
	public UILabel tutorialText;
	public UISlicedSprite backgroundBalloon;
	public UISprite handSprite;
	public TweenPosition handTweenPosition;
	public Transform arrow;
	public UISprite arrowSprite;
	public TweenScale arrowTween;
	public Transform arrowUpsideDown;
	public UISprite arrowSpriteUpsideDown;
	public TweenScale arrowTweenUpsideDown;
	public TweenScale buttonFireTween;
	
	public Collider continueCollider;
	public UILabel tapToContinueLabel;
	public TweenScale tapTween;
	
	[HideInInspector]
	public bool tutorialReloaded = false;
	
	private int yOffset = 80;
	private string enemyTutorial = "Enemy_tutorialTarget";
	private string enemyTutorial2 = "Enemy_tutorialTarget2";
	private string civilianTutorial = "Enemy_tutorialCivilian";
	private string enemyHeadshot = "Enemy_tutorialHeadShotTarget";
	private UIPanel selfPanel;
	private int curPass = 0;
	private int prevPass = 0;
	private EnemyController curEnemy;
	private Vector2 initialPosition = Vector2.zero;
	private bool aimMoved = false;
	private bool enemyStarted = false;
	private int enemiesDeadCurPass = 0;
	private float balloonStarted = 0;
	/// <summary>
	/// True while the missed-headshot hint is shown, so the next NextStep only closes it.
	/// </summary>
	private bool headShotMiss = false;
	
	void Awake(){
		instance = this;
		selfPanel = gameObject.GetComponent<UIPanel>();
	}
	
	// Use this for initialization
	void Start () {
		//Check if it should load the tutorial or if it's going to be replayed
		//Check if the equipment bars tutorial was showed
		if(LevelManager.instance.loadTutorial){
			// The order matters: the full tutorial comes first, then the initial ammo notice, then
			// the equipment bars. WaveManager.Start skips the waves under the same three
			// conditions.
			StartTutorial();
			return;
		}
		else if(GameKeys.GetReceivedInitialAmmo()!=1){
			SetInitialAmmo();
		}
		else if(GameKeys.GetEquipTutorial()!=1){
			ShowEquipTutorial();
		}
	}
	
	private void StartTutorial(){
		// Each tutorial prefab gets one pooled instance so that the later Spawn calls can find it.
		GameManager.instance.weapon.SetAmmo(500);
		//create enemies for the tutorial
		EnemyPoolManager.instance.IncreasePool(enemyTutorial,1,true);
		EnemyPoolManager.instance.IncreasePool(enemyTutorial2,1,true);
		EnemyPoolManager.instance.IncreasePool(civilianTutorial,1,true);
		EnemyPoolManager.instance.IncreasePool(enemyHeadshot,1,true);
		
		//show the steps of the tutorial
		TutorialSteps();
		
		//disable the aimer and markers
		GameManager.instance.spriteAim.enabled = false;
		foreach(Transform marker in GameManager.instance.aimPrecisionMarker){
			marker.gameObject.active = false;
		}
		
		//disable reload button and progress
		GameManager.instance.buttonFireHUD.gameObject.SetActiveRecursively(false);
		GameManager.instance.reloadProgress.SetActiveRecursively(false);
	}
	
	private void TutorialSteps(){
		// Runs once each time the step changes, not every frame.
		switch(curPass){
			case WELCOME1:
				ShowBallon(Localization.instance.Get("tutorial1"));
				break;
			case WELCOME2:
				ShowBallon(Localization.instance.Get("tutorial2"));
				break;
			case PREPARE:
				ShowBallon(Localization.instance.Get("tutorial3"));
				break;
			case AIM_EXERCISE:
				DismissBalloon();
				GameManager.instance.spriteAim.enabled = true;
				foreach(Transform marker in GameManager.instance.aimPrecisionMarker){
					marker.gameObject.active = true;
				}
				handSprite.enabled = true;
				handTweenPosition.enabled = true;
				// Lets Update watch the aim, and Update disables it again once the aim has moved.
				enabled = true;
				break;
			case SHOOT_EXERCISE:
				handSprite.enabled = false;
				handTweenPosition.enabled = false;
				ShowBallon(Localization.instance.Get("tutorial4"));
				break;
			// CheckEnemyAlive starts before SetArrowPosition because a coroutine runs up to its
			// first yield at once, which sets the curEnemy that the arrow call reads.
			case ENEMY_WAITING:
				DismissBalloon();
				GameManager.instance.buttonFireHUD.gameObject.SetActiveRecursively(true);
				GameManager.instance.reloadProgress.SetActiveRecursively(false);
				buttonFireTween.enabled = true;
				//create enemy for the tutorial 1
				StartCoroutine("CheckEnemyAlive",WaveManager.instance.spawnPointDepth[0].spawnPoints[0].Spawn(enemyTutorial));
				//place the arrow pointing to the enemy
				StartCoroutine("SetArrowPosition",curEnemy.tutorialArrowPivot);
				break;
			case ENEMY_LESSON:
				//stop checking the position of the arrow
				DismissArrow();
				//stop checking upside down positions
				StopCoroutine("SetArrowUpsideDownPosition");
				arrowSpriteUpsideDown.enabled = false;
				arrowTweenUpsideDown.enabled = false;
				buttonFireTween.enabled = false;
				buttonFireTween.transform.localScale = Vector3.one;
				//Show balloon tutorial 2
				ShowBallon(Localization.instance.Get("tutorial5"));
				break;
			case ENEMY_MOVING:
				DismissBalloon();
				enabled = true;
				//create enemy for the tutorial 2
				StartCoroutine("CheckEnemyAlive",WaveManager.instance.spawnPointDepth[0].spawnPoints[0].Spawn(enemyTutorial2));
				//place the arrow pointing to the enemy
				StartCoroutine("SetArrowPosition",curEnemy.tutorialArrowPivot);
				break;
			case ENEMY_HEADSHOT_LESSON:
				ShowBallon(Localization.instance.Get("tutorial14"));
				// No watcher is started here, because CheckEnemyAlive begins only at
				// ENEMY_HEADSHOT, after the balloon closes.
				curEnemy = WaveManager.instance.spawnPointDepth[0].spawnPoints[0].Spawn(enemyHeadshot);
				StartCoroutine("SetArrowPosition",curEnemy.tutorialArrowPivot);
				break;
			case ENEMY_HEADSHOT:
				DismissBalloon();
				StartCoroutine("CheckEnemyAlive",curEnemy);
				break;
			case CIVILIAN_LESSON:
				ShowBallon(Localization.instance.Get("tutorial6"));
				curEnemy = WaveManager.instance.spawnPointDepth[1].spawnPoints[0].Spawn(civilianTutorial);
				//place the arrow pointing to the enemy
				StartCoroutine("SetArrowPosition",curEnemy.tutorialArrowPivot);
				break;
			case CIVILIAN_MOVING:
				DismissBalloon();
				DismissArrow();
				// If the civilian is killed, CheckCivilianAlive steps back to CIVILIAN_LESSON. If
				// it is saved, CivilianSaved moves on.
				StartCoroutine("CheckCivilianAlive");
				curEnemy.StartCoroutine("CivilianRoutine");
				break;
			case PREPARE_WAVE:
				ShowBallon(Localization.instance.Get("tutorial7"));
				break;
			case WAVE1:
				DismissBalloon();
				// CheckEnemyAlive sets curEnemy at once, so each Taunt targets the enemy just
				// spawned. This step needs two deaths before it moves on.
				StartCoroutine("CheckEnemyAlive",WaveManager.instance.spawnPointDepth[0].spawnPoints[0].Spawn(enemyTutorial2));
				curEnemy.Taunt();
				StartCoroutine("CheckEnemyAlive",WaveManager.instance.spawnPointDepth[0].spawnPoints[1].Spawn(enemyTutorial2));
				curEnemy.Taunt();
				break;
			case WAVE2:
				StartCoroutine("CheckEnemyAlive",WaveManager.instance.spawnPointDepth[0].spawnPoints[2].Spawn(enemyTutorial2));
				curEnemy.Taunt();
				StartCoroutine("CheckEnemyAlive",WaveManager.instance.spawnPointDepth[0].spawnPoints[1].Spawn(enemyTutorial2));
				curEnemy.Taunt();
				break;
			case FINISHED:
				ShowBallon(Localization.instance.Get("tutorial8"));
				//finished
				GameKeys.SetTutorialGameplayEnded();
				break;
			case START_GAME:
				DismissBalloon();
				LevelManager.instance.SelectWorld(1);
				LevelManager.instance.SelectLevel(0);
				LoadingManager.instance.LoadLevel("Gameplay");
				break;
			case INITIAL_AMMO_RECEIVED:
				DismissBalloon();
				GameKeys.SetReceivedInitialAmmo();
				// WaveManager.Start held the waves back while this notice was pending.
				WaveManager.instance.StartWaves();
				break;
			case RELOAD_FINISHED:
				DismissBalloon();
				tutorialReloaded = true;
				GameKeys.SetTutorialReload();
				DismissArrow();
				Time.timeScale = 1.0f;
				// Returns to the interrupted step. NextStep kept the death counter through the
				// reload steps, so one WAVE1 death before a reload still counts as one here.
				curPass = prevPass;
				break;
			case BARS_TUTORIAL1:
				// The bars steps run at time scale 0, so the arrow is placed once instead of by
				// the scaled-time SetArrowPosition loop.
				PositionArrow(GameManager.instance.barsPivotTutorial1.position, hudCamera);
				ShowBallon(Localization.instance.Get("tutorial12"));
				break;
			case BARS_TUTORIAL2:
				PositionArrow(GameManager.instance.barsPivotTutorial2.position, hudCamera);
				ShowBallon(Localization.instance.Get("tutorial13"));
				break;
			case BARS_TUTORIAL_ENDED:
				arrowSprite.enabled = false;
				arrowTween.enabled = false;
				DismissBalloon();
				Time.timeScale = 1.0f;
				GameKeys.SetEquipTutorial();
				WaveManager.instance.StartWaves();
				break;
		}
	}
	
	/// <summary>
	/// Saves the starting ammo for the first entry of GameConstants.WeaponIDsPrefabs and loads it
	/// into the current weapon. The next NextStep reaches INITIAL_AMMO_RECEIVED.
	/// </summary>
	private void SetInitialAmmo(){
		curPass = INITIAL_AMMO;
		ShowBallon(string.Format(Localization.instance.Get("tutorial9"),GameConstants.InitialAmmo));
		//save data
		GameKeys.SetWeaponAmmo(GameConstants.WeaponIDsPrefabs[0].Key,GameConstants.InitialAmmo,true);
		//set ammo to weapon
		GameManager.instance.weapon.SetAmmo(GameConstants.InitialAmmo);
	}
	
	/// <summary>
	/// Pauses time while the arrow points at the equipment button. The bars steps follow from here.
	/// </summary>
	private void ShowEquipTutorial(){
		curPass = EQUIP_TUTORIAL;
		arrowSprite.enabled = true;
		arrowTween.enabled = true;
		
		PositionArrow(GameManager.instance.buttonEquipmentTutorialPivot.position, hudCamera);
		ShowBallon(Localization.instance.Get("tutorial11"));
		Time.timeScale = 0;
	}
	
	/// <summary>
	/// Stores the current step in prevPass for RELOAD_FINISHED to restore, then pauses time. The
	/// pivot is projected through the caller's camera.
	/// </summary>
	public void TutorialReload(Transform reloadPivot,Camera aimCamera){
		prevPass = curPass;
		curPass = RELOAD_TUTORIAL;
		ShowBallon(string.Format(Localization.instance.Get("tutorial10"),GameConstants.InitialAmmo));
		arrowSprite.enabled = true;
		arrowTween.enabled = true;
		
		PositionArrow(reloadPivot.position, aimCamera);
		Time.timeScale = 0;
	}
	
	/// <summary>
	/// Places the arrow at once. Every half second it shows the arrow again and moves it if the
	/// pivot moved during the wait. Because it re-enables the arrow on each tick, only DismissArrow
	/// ends it.
	/// </summary>
	IEnumerator SetArrowPosition(Transform arrowPivot){
		PositionArrow(arrowPivot.position, GameManager.instance.mainCamera);
		do{
			Vector3 prevPosition = arrowPivot.position;
			yield return new WaitForSeconds(0.5f);
			arrowSprite.enabled = true;
			arrowTween.enabled = true;
			if(prevPosition!=arrowPivot.position){
				PositionArrow(arrowPivot.position, GameManager.instance.mainCamera);
			}
		}while(arrowSprite.enabled);
	}
	
	IEnumerator SetArrowUpsideDownPosition(Transform arrowPivot){
		Vector3 prevPosition = arrowPivot.position;
		PositionArrowUpsideDown(arrowPivot.position,GameManager.instance.aimCamera);
		do{
			yield return new WaitForSeconds(0.1f);
			arrowSpriteUpsideDown.enabled = true;
			arrowTweenUpsideDown.enabled = true;
			if(prevPosition!=arrowPivot.position){
				prevPosition = arrowPivot.position;
				PositionArrowUpsideDown(arrowPivot.position,GameManager.instance.aimCamera);
			}
		}while(arrowSpriteUpsideDown.enabled);
	}
	
	private void DismissArrow(){
		StopCoroutine("SetArrowPosition");
		arrowSprite.enabled = false;
		arrowTween.enabled = false;
	}
	
	/// <summary>
	/// A pooled enemy counts as dead once its GameObject goes inactive, checked every half second.
	/// </summary>
	IEnumerator CheckEnemyAlive(EnemyController enemy){
		curEnemy = enemy;
		while(enemy.gameObject.active){
			yield return new WaitForSeconds(0.5f);
		}
		EnemyDead();
	}
	
	/// <summary>
	/// Stops when the step changes or the civilian goes inactive. An inactive civilian was killed,
	/// so the step drops from 11 to 10, which respawns it and shows its balloon again.
	/// </summary>
	IEnumerator CheckCivilianAlive(){
		while(curPass==CIVILIAN_MOVING){
			if(!curEnemy.gameObject.active){
				break;
			}
			yield return new WaitForSeconds(0.5f);
		}
		//if the civilian is gone the player killed it
		if(!curEnemy.gameObject.active){
			curPass--;
			TutorialSteps();
		}
	}
	
	/// <summary>
	/// Before WAVE1 every death moves the tutorial on. In WAVE1 and WAVE2 the second death does,
	/// and later steps only count. Clearing headShotMiss lets a kill after a miss advance the
	/// tutorial.
	/// </summary>
	public void EnemyDead(){
		enemiesDeadCurPass++;
		headShotMiss = false;
		if(curPass<WAVE1 || (curPass==WAVE1 && enemiesDeadCurPass>=2) || (curPass==WAVE2 && enemiesDeadCurPass>=2)){
			NextStep();
		}
	}
	
	/// <summary>
	/// Stops the watcher first, since once the step changes it would still treat an inactive
	/// civilian as killed.
	/// </summary>
	public void CivilianSaved(){
		StopCoroutine("CheckCivilianAlive");
		NextStep();
	}
	
	/// <summary>
	/// Records the aim at the first touch and moves on once the aim is more than 100 units from
	/// that point. For example, (200,300) to (200,410) is 110. A zero initialPosition means the
	/// start has not been recorded yet.
	/// </summary>
	void Update () {
		if(curPass==AIM_EXERCISE && !aimMoved){
			if(initialPosition==Vector2.zero && AimInputHandler.instance.aimPosition != Vector2.zero){
				if(InputManager.TouchBegan()){
					initialPosition = AimInputHandler.instance.aimPosition;
				}
			}
			else if(Vector2.Distance(initialPosition,AimInputHandler.instance.aimPosition)>100.0f){
				aimMoved = true;
				enabled = false;
				NextStep();
			}
		}
		// Only the first touch counts, and disabling the component stops the polling.
		if(curPass==ENEMY_MOVING && !enemyStarted && InputManager.TouchBegan()){
			curEnemy.Taunt();
			enemyStarted = true;
			enabled = false;
		}
	}
	
	/// <summary>
	/// Projects the world point to the screen through objCamera, then back through the HUD camera,
	/// with z flattened to 0.
	/// </summary>
	private void PositionArrow(Vector3 position, Camera objCamera){
		arrow.position = hudCamera.ScreenToWorldPoint(objCamera.WorldToScreenPoint(position));
		arrow.position = new Vector3(arrow.position.x, arrow.position.y, 0.0f);
	}
	
	private void PositionArrowUpsideDown(Vector3 position, Camera objCamera){
		arrowUpsideDown.position = hudCamera.ScreenToWorldPoint(objCamera.WorldToScreenPoint(position));
		arrowUpsideDown.position = new Vector3(arrowUpsideDown.position.x, arrowUpsideDown.position.y, 0.0f);
	}
	
	/// <summary>
	/// A pending miss hint uses up one advance by only closing the balloon. The counter is kept
	/// during the reload steps.
	/// </summary>
	void NextStep(){
		if(headShotMiss){
			DismissBalloon();
			headShotMiss = false;
			return;
		}
		if(curPass!=RELOAD_TUTORIAL && curPass!=RELOAD_FINISHED){
			enemiesDeadCurPass = 0;
		}
		curPass++;
		TutorialSteps();
	}
	
	/// <summary>
	/// Closing the old balloon also stops its tap delay. The delay then restarts.
	/// </summary>
	void ShowBallon(string message){
		DismissBalloon();
		balloonStarted = Time.realtimeSinceStartup;
		StartCoroutine("PrepareToEnableCollider");
		GameManager.instance.shootingEnabled = false;
		
		captainObject.SetActiveRecursively(true);
		selfPanel.enabled = true;
		tutorialText.text = message.ToUpper();
		tutorialText.text = tutorialText.text.Replace("##","\n");
		
		Vector3 scale = backgroundBalloon.transform.localScale;
		// The height is the label's scaled text height plus yOffset, with a minimum of 200. For
		// example, 20 × 3 + 80 = 140, which is raised to 200.
		scale.y = tutorialText.transform.localScale.y * tutorialText.relativeSize.y + yOffset;
		if(scale.y<200.0f){
			scale.y = 200.0f;
		}
		backgroundBalloon.cachedTransform.localScale = scale;
	}
	
	/// <summary>
	/// Uses real time, so the tap prompt still appears while time scale is 0.
	/// </summary>
	IEnumerator PrepareToEnableCollider(){
		while(Time.realtimeSinceStartup - balloonStarted < 1.0f){
			yield return 0;
		}
		EnableCollider();
	}
	
	void EnableCollider(){
		tapToContinueLabel.enabled = true;
		tapTween.enabled = true;
		continueCollider.enabled = true;
	}
	
	void DismissBalloon(){
		StopCoroutine("PrepareToEnableCollider");
		tapTween.enabled = false;
		tapToContinueLabel.enabled = false;
		continueCollider.enabled = false;
		GameManager.instance.shootingEnabled = true;
		captainObject.SetActiveRecursively(false);
	}
	
	void OnDestroy(){
		instance = null;
	}
	
	/// <summary>
	/// Ignored during the reload walkthrough.
	/// </summary>
	public void OnHeadShotMissed(){
		if(curPass==RELOAD_TUTORIAL){
			return;
		}
		headShotMiss = true;
		ShowBallon(Localization.instance.Get("tutorial15"));
	}
}
