/*
 * Runs a stage's enemy waves from the selected world's XML. StartWaves loads the stage and counts
 * its enemies, then StartNextWave and StartWave chain as coroutines and spawn each wave's enemies
 * one by one. CreateEnemyForType queues a name at a depth and spawns it on a free point there.
 * OnEnemyKilled lowers both counters and completes the level once the waves are finished and
 * nothing is alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataStructure;
using UnityEngine;

public class WaveManager : MonoBehaviour
{
	public static WaveManager instance;

	public SpawnPointsDepth[] spawnPointDepth;

	private World currentWorld;

	private Stage currentStage;

	private Wave currentWave;

	public TextAsset asset;

	public int totalEnemiesAlive;

	public int curWaveIndex;

	public int currentStageEnemies;

	public int totalStageEnemies;

	private bool wavesFinished;

	private List<SpawnPointController> tmpSpawnPointList = new List<SpawnPointController>();

	public int GetTotalWorldStages()
	{
		return currentWorld.stages.Length;
	}

	private void Awake()
	{
		WaveManager.instance = this;
	}

	private void Start()
	{
		// In these cases TutorialManager calls StartWaves itself.
		if (LevelManager.instance.loadTutorial || GameKeys.GetReceivedInitialAmmo() != 1 || GameKeys.GetEquipTutorial() != 1)
		{
			return;
		}
		StartWaves();
	}

	public void StartWaves()
	{
		// Worlds are numbered from 1, so world 1 reads the first asset.
		asset = LevelManager.instance.worldsXML[LevelManager.instance.selectedWorld - 1];
		for (int i = 0; i < spawnPointDepth.Length; i++)
		{
			for (int j = 0; j < spawnPointDepth[i].spawnPoints.Length; j++)
			{
				// Each spawn point learns its depth and slot here.
				spawnPointDepth[i].spawnPoints[j].myDistance = i;
				spawnPointDepth[i].spawnPoints[j].myIndex = j;
			}
		}
		currentWorld = WorldXmlReader.ReadXML(asset);
		currentStage = currentWorld.stages[LevelManager.instance.selectedLevel];
		totalStageEnemies = 0;
		for (int k = 0; k < currentStage.waves.Length; k++)
		{
			totalStageEnemies += currentStage.waves[k].enemies.Length;
		}
		currentStageEnemies = totalStageEnemies;
		if (GameManager.instance.enemyProgressBar != null)
		{
			GameManager.instance.enemyProgressBar.sliderValue = 1f;
		}
		// Pre-warms the pool with one instance for each prefab name a type can use.
		foreach (string[] prefabs in currentStage.typePrefab.Values)
		{
			foreach (string enemyName in prefabs)
			{
				EnemyPoolManager.instance.IncreasePool(enemyName, 1, true);
			}
		}
		StartCoroutine(StartNextWave());
	}

	private IEnumerator StartNextWave()
	{
		// If enemies are still alive here, OnEnemyKilled completes the level later.
		if (curWaveIndex > currentStage.waves.Length - 1)
		{
			wavesFinished = true;
			if (totalEnemiesAlive <= 0 && currentStageEnemies <= 0 && GameManager.instance != null)
			{
				GameManager.instance.OnLevelCompleted();
			}
		}
		else
		{
			currentWave = currentStage.waves[curWaveIndex];
			// Holds until every living enemy has died.
			if (currentWave.waitWave)
			{
				while (totalEnemiesAlive > 0)
				{
					yield return null;
				}
			}
			StartCoroutine(StartWave(currentWave));
		}
	}

	private IEnumerator StartWave(Wave wave)
	{
		int currEnemyIndex = 0;
		// Spaces the enemies by the wave's delay, then chains the next wave.
		while (currEnemyIndex < currentWave.enemies.Length)
		{
			CreateEnemyForType(currentWave.enemies[currEnemyIndex]);
			yield return new WaitForSeconds(wave.delayBetween);
			currEnemyIndex++;
		}
		curWaveIndex++;
		StartCoroutine(StartNextWave());
	}

	public void ActivateNextEnemyForDistance(int distance)
	{
		// Names queue in order at each depth. If no point is free, the name stays queued.
		if (spawnPointDepth[distance].pool.Count <= 0)
		{
			return;
		}
		SpawnPointController randomSpawnPointForDistance = GetRandomSpawnPointForDistance(distance);
		if (randomSpawnPointForDistance != null)
		{
			string enemyName = spawnPointDepth[distance].pool[0];
			spawnPointDepth[distance].pool.RemoveAt(0);
			randomSpawnPointForDistance.Spawn(enemyName);
		}
	}

	public SpawnPointController GetRandomSpawnPointForDistance(int distance)
	{
		tmpSpawnPointList.Clear();
		foreach (SpawnPointController spawnPointController in spawnPointDepth[distance].spawnPoints)
		{
			if (!spawnPointController.beingUsed)
			{
				tmpSpawnPointList.Add(spawnPointController);
			}
		}
		if (tmpSpawnPointList.Count > 0)
		{
			// The integer Random.Range excludes the upper bound, so any free point can be picked.
			return tmpSpawnPointList[UnityEngine.Random.Range(0, tmpSpawnPointList.Count)];
		}
		return null;
	}

	public void CreateEnemyForType(int type)
	{
		// Picks one of the type's depths and clamps it to the existing ones, so 5 with 3 depths
		// becomes 2.
		int distance = currentStage.typeDistance[type][UnityEngine.Random.Range(0, currentStage.typeDistance[type].Length)];
		distance = Mathf.Clamp(distance, 0, spawnPointDepth.Length - 1);
		spawnPointDepth[distance].pool.Add(currentStage.typePrefab[type][UnityEngine.Random.Range(0, currentStage.typePrefab[type].Length)]);
		totalEnemiesAlive++;
		ActivateNextEnemyForDistance(distance);
	}

	public void OnEnemyKilled()
	{
		totalEnemiesAlive--;
		currentStageEnemies--;
		if (GameManager.instance.enemyProgressBar)
		{
			// For example, 9 left of 12 gives 0.75.
			GameManager.instance.enemyProgressBar.sliderValue = (float)currentStageEnemies / totalStageEnemies;
		}
		if (wavesFinished && totalEnemiesAlive <= 0 && GameManager.instance != null)
		{
			GameManager.instance.OnLevelCompleted();
		}
	}

	public void FinishManager()
	{
		// Empties every queue and deactivates the spawned enemies.
		StopAllCoroutines();
		foreach (SpawnPointsDepth spawnPointsDepth in spawnPointDepth)
		{
			spawnPointsDepth.pool.Clear();
			foreach (SpawnPointController spawnPointController in spawnPointsDepth.spawnPoints)
			{
				spawnPointController.DeactivateEnemy();
			}
		}
	}
}
