/*
 * Keeps a list of pooled enemy instances per prefab name, loaded from the Characters resources
 * folder and parented under this object. IncreasePool fills a list, ActivateEnemy reuses the first
 * inactive instance or grows the list by one, and DeactivateEnemy returns an instance to the pool
 * by disabling it. The static instance is assigned in Awake, so callers can reach it only after
 * that.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPoolManager : MonoBehaviour
{	
	public static EnemyPoolManager instance;
	
	public Dictionary<string, List<GameObject>> enemyPool = new Dictionary<string, List<GameObject>>();
	
	void Awake()
	{
		instance = this;
	}
	
	public void IncreasePool(string enemyPrefabName, int quantity, bool initializeOnly)
	{	
		if (enemyPool.ContainsKey(enemyPrefabName))
		{	
			// With initializeOnly, an existing list is left as it is, so repeated setup calls
			// don't add more instances.
			if (initializeOnly) { return; }
		}
		else
		{
			enemyPool.Add(enemyPrefabName, new List<GameObject>());
		}
		
		GameObject enemy;
		for (int i = 0; i < quantity; ++i)
		{
			enemy = Resources.Load("Characters/" + enemyPrefabName) as GameObject;
			enemy = Instantiate(enemy, Vector3.zero, Quaternion.identity) as GameObject;
			enemy.SetActiveRecursively(false);
			
			enemy.transform.parent = transform;
			
			enemyPool[enemyPrefabName].Add(enemy);
		}
	}
	
	public GameObject ActivateEnemy(string enemyPrefabName)
	{	
		// The prefab name must already have a list, or the dictionary lookup throws
		// KeyNotFoundException.
		foreach(GameObject enemy in enemyPool[enemyPrefabName])
		{
			if (!enemy.active)
			{	
				enemy.SetActiveRecursively(true);
				return enemy;
			}
		}
		
		// No free instance was found, so one is added and the newly appended last element is
		// activated and returned.
		IncreasePool(enemyPrefabName, 1, false);
		enemyPool[enemyPrefabName][enemyPool[enemyPrefabName].Count - 1].SetActiveRecursively(true);
		return enemyPool[enemyPrefabName][enemyPool[enemyPrefabName].Count - 1];
	}
	
	public void DeactivateEnemy(GameObject enemy)
	{	
		enemy.SetActiveRecursively(false);
	}
}
