using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows power-ups on free item spawn points during a level, and the ammo power-up when the weapon
/// runs low. The power-ups are scene objects, inactive until shown.
/// </summary>
public class ItemSpawnManager : MonoBehaviour
{
	public static ItemSpawnManager instance;

	public PowerUpController[] powerUps;
	public PowerUpController ammoPowerUp;
	public ItemSpawnController[] spawnPoints;

	private bool finished;
	private List<ItemSpawnController> freePoints = new List<ItemSpawnController>();

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// No power-ups during the gameplay tutorial.
		if (!LevelManager.instance.loadTutorial)
		{
			StartCoroutine("SpawnPowerUps");
		}
	}

	IEnumerator SpawnPowerUps()
	{
		while (true)
		{
			yield return new WaitForSeconds(GameConstants.PowerUpSpawnDelay);
			if (powerUps.Length > 0)
			{
				ShowPowerUp(powerUps[Random.Range(0, powerUps.Length)]);
			}
		}
	}

	/// <summary>
	/// Called on every shot; shows the ammo power-up once the weapon's total ammo is low.
	/// </summary>
	public void AmmoPowerUp(WeaponController weapon)
	{
		if (!finished && ammoPowerUp != null && weapon.currentTotalAmmo < GameConstants.LowAmmoThreshold)
		{
			ShowPowerUp(ammoPowerUp);
		}
	}

	/// <summary>
	/// A power-up already out, or no free point, shows nothing.
	/// </summary>
	private void ShowPowerUp(PowerUpController powerUp)
	{
		if (powerUp.gameObject.active)
		{
			return;
		}
		freePoints.Clear();
		foreach (ItemSpawnController point in spawnPoints)
		{
			if (!point.beingUsed)
			{
				freePoints.Add(point);
			}
		}
		if (freePoints.Count > 0)
		{
			freePoints[Random.Range(0, freePoints.Count)].Show(powerUp);
		}
	}

	public void FinishManager()
	{
		finished = true;
		StopAllCoroutines();
		foreach (ItemSpawnController point in spawnPoints)
		{
			if (point.beingUsed)
			{
				point.Hide();
			}
		}
	}
}
