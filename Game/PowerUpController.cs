/*
 * Defines a power-up whose fields choose its effects. OnHit applies them when the pickup is shot,
 * shows the amount gained, frees its spawn point and hides itself. UsePowerUp applies them from
 * the inventory: a grenade explodes at once, and armor and particle effects also apply.
 * ExplodeGranade damages each enemy at an occupied spawn point.
 */
using UnityEngine;

public class PowerUpController : MonoBehaviour
{
	public int level;
	public int bonusAmmo;
	public int bonusAmmoCartridge;
	public float bonusHealth;
	public bool bonusCash;
	public bool isGranade;
	public int damage;
	
	public bool stunEffect;
	public float stunDuration;
	
	public bool smokeEffect;
	public float smokeDuration;
	public float smokeMissChance;
	
	public AudioClip audioEffect;
	
	public float dismissTime = 15;

    private Transform _myTransform;
	
	public float[] armor;
	
	public bool useParticleEffect;
	public int particleEffect;

	[HideInInspector]
	public ItemSpawnController curItemSpawnPoint;
	
	/// <summary>
	/// Caches the transform on first access.
	/// </summary>
	public Transform myTransform
    {
        get
        {
            if (!_myTransform)
                _myTransform = transform;
            return _myTransform;
        }
    }

	public void ExplodeGranade()
	{
		SpawnPointsDepth[] depths = WaveManager.instance.spawnPointDepth;
		
		if (audioEffect != null) {
			AudioManager.PlaySound(audioEffect, GameManager.instance.audioSourcePowerUp, false);
		}
		
		// Only occupied spawn points are touched, each through its CurrentEnemy. Damage is negated
		// to lower health, as EnemyCollider does.
		for (int i = 0; i < depths.Length; i ++) {
			for (int j = 0; j < depths[i].spawnPoints.Length; j ++) {
				if (depths[i].spawnPoints[j].beingUsed) {
					depths[i].spawnPoints[j].CurrentEnemy.SetHealth(-damage);
					if (stunEffect) {
						depths[i].spawnPoints[j].CurrentEnemy.Stun(stunDuration);
					}
					if (smokeEffect) {
						depths[i].spawnPoints[j].CurrentEnemy.Smoke(smokeDuration, smokeMissChance);
					}
				}
				
			}
		}
	}

    public void OnHit()
    {        
        if (bonusHealth != 0) {
			GameManager.instance.playerController.SetHealth(bonusHealth);
			GameManager.instance.PowerUpCollectedAmount(myTransform.position, Mathf.RoundToInt(bonusHealth));
		}
		// Cash goes to the match's extra cash; on premium, PowerupCash is multiplied and rounded
		// first.
		if (bonusCash) {
            int cash = GameConstants.PowerupCash;
            if (Constants.businessModel == Constants.BUSINESS_MODEL.PREMIUM) {
                cash = Mathf.RoundToInt(cash * GameConstants.GoldMultiplierPremium);
            }
			GameManager.instance.SetExtraCash(cash);
			GameManager.instance.PowerUpCollectedAmount(myTransform.position, cash);
		}
		if (bonusAmmo != 0) {
			GameManager.instance.weapon.SetAmmo(bonusAmmo);
			GameManager.instance.PowerUpCollectedAmount(myTransform.position, bonusAmmo);
		}
		if (bonusAmmoCartridge != 0) {
			// A cartridge bonus is whole clips at the current clip level: a 12-round clip and a
			// bonus of 2 give 24 rounds.
			GameManager.instance.weapon.SetAmmo(GameManager.instance.weapon.cartridgeLimit[GameManager.instance.weapon.levelClipSize] * bonusAmmoCartridge);
			GameManager.instance.PowerUpCollectedAmount(myTransform.position, GameManager.instance.weapon.cartridgeLimit[GameManager.instance.weapon.levelClipSize] * bonusAmmoCartridge);
		}
		if (isGranade) {
			// A picked-up grenade is stored by item ID and shown as an amount of 1.
			GameManager.instance.playerController.AddGranade(GetComponent<ItemInformation>().itemID);
			GameManager.instance.PowerUpCollectedAmount(myTransform.position, 1);
		} 
		
		// The spawn point is released and its coroutines stopped before the object is hidden.
		curItemSpawnPoint.beingUsed = false;
		curItemSpawnPoint.StopAllCoroutines();
		gameObject.SetActiveRecursively(false);
    }
	
	public void UsePowerUp()
	{
		if (bonusHealth != 0) {
			GameManager.instance.playerController.SetHealth(bonusHealth);
		}
		if (bonusAmmo != 0) {
			GameManager.instance.weapon.SetAmmo(bonusAmmo);
		}
		if (bonusAmmoCartridge != 0) {
			GameManager.instance.weapon.SetAmmo(GameManager.instance.weapon.cartridgeLimit[GameManager.instance.weapon.levelClipSize] * bonusAmmoCartridge);
		}
		if (isGranade) {
			ExplodeGranade();
		} 
		
		if (armor.Length > 0) {
			// armor is indexed by level, which must be below armor.Length.
			GameManager.instance.playerController.BuffArmor(armor[level]);
		}
		
		if (useParticleEffect) {
			GameManager.instance.ActivatePowerUpEffect(particleEffect);
		}
	}
}
