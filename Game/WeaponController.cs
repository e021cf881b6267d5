/*
 * Holds a weapon's per-level stats and its ammo, reload and aim-spread state. SpendAmmo can start
 * a timed reload, after which ReloadFinish refills the cartridge. SetPrecision sets the spread,
 * and a coroutine eases it back. Events report each change. The level fields index the per-level
 * arrays, so they must stay within those arrays.
 */
using UnityEngine;
using System.Collections;

public class WeaponController : MonoBehaviour
{
	public enum StatValue
	{
		low,
		medium,
		high
	}
	
	public StatValue damageValue;
	public StatValue fireRateValue;
	
	public delegate void SpentAmmo();
	public event SpentAmmo OnSpentAmmo;
	
	public delegate void StartReload(float timeStarted, float duration);
	public event StartReload OnStartReload;
	
	public delegate void FinishReload();
	public event FinishReload OnFinishReload;
	
	public delegate void PrecisionChange(Vector2 newPrecision);
	public event PrecisionChange OnPrecisionChange;
	
	public float areaOfEffectRange;
	
	public int[] cartridgeLimit;
	public bool automatic;
	public Vector2 spriteOffset;
	
    public Vector2[] maxPrecision;
    public Vector2[] minPrecision;

    public AudioClip audioShoot;
    public AudioClip audioReload;

    [HideInInspector]
    public int currentCartridgeAmmo;
	/// <summary>
	/// Reserve ammo held outside the cartridge.
	/// </summary>
	public int currentTotalAmmo;
	[HideInInspector]
	public bool reloading;
	
	// runtime
	public Vector2 currentPrecision;
	
	public int levelAccuracy;
	public int levelReloading;
	public int levelDamage;
	public int levelClipSize;
	
	/// <summary>
	/// Starts true and nothing here clears it, so reloads do not draw down the reserve.
	/// </summary>
	bool infinityAmmo = true;

    public int weaponPrice = 1000;

    public float[] damages = new float[10];
    public float[] areaOfEffectDamage = new float[10];

    public float damage{ get{ return damages[levelDamage]; } }

    public int ammoPuchaseAmmount = 100;
    public int ammoPurchasePrice = 100;
	
	public float[] reloadTime = new float[10];
	
	public float minDelayBetweenShots = 0.1f;

    public int consecutiveShots = 1;
    public float delayBetweenConsecutiveShots = 0.05f;
	
	public string spriteName = "gun01";

    public float[] precisionLossMoving = new float[10];
    public float[] precisionLossShooting = new float[10];
    public float[] precisionCorrectionFactor = new float[10] { 3f, 3f, 3f, 3f, 3f, 3f, 3f, 3f, 3f, 3f };

    public int[] levelAccuracyUpgradePrice = new int[10] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };
    public int[] levelReloadingUpgradePrice = new int[10] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };
    public int[] levelDamageUpgradePrice = new int[10] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };
    public int[] levelClipSizeUpgradePrice = new int[10] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };

    /// <summary>
    /// Returns false and does nothing when the cartridge is empty or a reload is running. Otherwise
    /// it fires one round, notifies ItemSpawnManager, and auto-reloads when the cartridge empties
    /// with reserve left.
    /// </summary>
    public bool SpendAmmo()
	{
		if (currentCartridgeAmmo > 0 && !reloading) {

            if (ItemSpawnManager.instance)
            {
                ItemSpawnManager.instance.AmmoPowerUp(this);
            }

			currentCartridgeAmmo --;
			
			if (OnSpentAmmo != null) {
				OnSpentAmmo();
			}
			
			if (currentCartridgeAmmo <= 0 && currentTotalAmmo > 0) {
				ReloadStart();
			}
			
			return true;
		}
		
		return false;
	}
	
	public void ReloadStart()
	{
		// The guard stops a second Invoke from being queued while a reload is pending.
		if (!reloading) {
			
			reloading = true;
			
			Invoke("ReloadFinish", reloadTime[levelReloading]);
			
			if (OnStartReload != null) {
				OnStartReload(Time.time, reloadTime[levelReloading]);
			}
		}
	}
	
	public void ReloadFinish()
	{
		reloading = false;
		
		// The cartridge gets a full clip or whatever reserve remains: a 30-round clip with 12 in
		// reserve loads 12.
		int ammo = Mathf.Clamp(cartridgeLimit[levelClipSize], 0, currentTotalAmmo);
		
		currentCartridgeAmmo = ammo;
		
		if (!infinityAmmo) {
			currentTotalAmmo -= ammo;
		}
		
		if (OnFinishReload != null) {
			OnFinishReload();
		}
	}
	
	public void SetPrecision(Vector2 precision)
	{
        // maxPrecision is the lower clamp bound and minPrecision the upper, per axis.
        precision.x = Mathf.Clamp(precision.x, maxPrecision[levelAccuracy].x, minPrecision[levelAccuracy].x);
        precision.y = Mathf.Clamp(precision.y, maxPrecision[levelAccuracy].y, minPrecision[levelAccuracy].y);
		
		currentPrecision = precision;
		
		if (OnPrecisionChange != null) {
			OnPrecisionChange(currentPrecision);
		}
		
		// Any running recovery is stopped, then restarted only if the spread is off its resting
		// value. The string-based stop matches the string-based start.
		StopCoroutine("RestorePrecision");
		
		if (currentPrecision != maxPrecision[levelAccuracy]) {
			StartCoroutine("RestorePrecision");
		}
	}
	
	public IEnumerator RestorePrecision()
	{
		// Each frame moves a fraction of deltaTime times the correction factor toward
		// maxPrecision. Unity's Vector2 comparison is approximate, so the loop ends once it is
		// close enough.
		while(currentPrecision != maxPrecision[levelAccuracy]) {
            currentPrecision = Vector2.Lerp(currentPrecision, maxPrecision[levelAccuracy], Time.deltaTime * precisionCorrectionFactor[levelAccuracy]);
			
			if (OnPrecisionChange != null) {
				OnPrecisionChange(currentPrecision);
			}
			yield return 0;
		}
	}

    /// <summary>
    /// Adds to the reserve and refills the cartridge like ReloadFinish, without taking from the
    /// reserve. A reserve of 5 plus 20 with a 12-round clip gives a cartridge of 12. OnFinishReload
    /// lets listeners refresh.
    /// </summary>
    public void SetAmmo(int ammo)
    {
        currentTotalAmmo = currentTotalAmmo + ammo;
        int newAmmo = Mathf.Clamp(cartridgeLimit[levelClipSize], 0, currentTotalAmmo);
        currentCartridgeAmmo = newAmmo;
        if(OnFinishReload!=null) OnFinishReload();
    }
}
