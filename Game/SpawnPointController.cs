using UnityEngine;

/// <summary>
/// A place where one enemy stands: it walks in from startPoint to endPoint and retreats to
/// retreatPoint (or startPoint). WaveManager sets myDistance and myIndex.
/// </summary>
public class SpawnPointController : MonoBehaviour
{
	public Transform startPoint;
	public Transform endPoint;
	public Transform retreatPoint;
	// Enemies here are scaled by this, so farther points hold smaller enemies.
	public float scaleFactor = 1f;

	public int myDistance;
	public int myIndex;

	[HideInInspector]
	public bool beingUsed;
	[HideInInspector]
	public EnemyController CurrentEnemy;

	public EnemyController Spawn(string enemyName)
	{
		EnemyController enemy = EnemyPoolManager.instance.ActivateEnemy(enemyName).GetComponent<EnemyController>();
		beingUsed = true;
		CurrentEnemy = enemy;
		enemy.Activate(this);
		return enemy;
	}

	/// <summary>
	/// Returns the enemy to the pool, frees the point and places the next enemy queued for this
	/// distance.
	/// </summary>
	public void DeactivateEnemy()
	{
		if (CurrentEnemy != null)
		{
			EnemyPoolManager.instance.DeactivateEnemy(CurrentEnemy.gameObject);
			CurrentEnemy = null;
		}
		beingUsed = false;
		WaveManager.instance.ActivateNextEnemyForDistance(myDistance);
	}
}
