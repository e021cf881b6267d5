/*
 * Plays wave levels and follows enemies across spawn points. The first test takes one level from
 * its first spawn to the results, checking positions, health and the enemy progress bar as enemies
 * die. Track steps the engine frame by frame, finds the active pooled instance of one enemy type
 * and records which point of depth 1 it occupies. The other tests compare those strings for each
 * movement kind and use one of them to set up a grenade kill.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WaveTests : LevelPlay
	{
		[Fact]
		public void WavesSpawnTauntShootDieAndComplete()
		{
			Open(1, 3);
			Do("wait 0.5");
			// Half a second in, the enemy's shoot bar is partly full.
			Assert.InRange(Bar("Enemy_Regular/ShootProgressBar"), 0.2f, 0.8f);
			string shown = Do("wait 2", "show");
			Assert.Contains("EnemyPool/Enemy_Regular/Sprite at (480, 185)", shown);
			Assert.Contains("EnemyPool/Enemy_Civilian/Sprite at (480, 325)", shown);
			shown = Do("wait 6", "show");
			Assert.DoesNotContain("Enemy_Civilian/Sprite", shown);
			// After eight more seconds the civilian is gone, health reads 0.9 and the enemy bar
			// 0.75. One kill then lowers the bar to 0.5.
			Assert.Equal(0.9f, Bar("HealthBar"), 3);
			Assert.Equal(0.75f, Bar("EnemyProgressBar"), 3);
			shown = Do("aim 480 138", "wait 1", "tap ButtonFire", "wait 3", "show");
			Assert.Equal(0.5f, Bar("EnemyProgressBar"), 3);
			Assert.Contains("Enemy_Regular1/Sprite at (480, 325)", shown);
			Assert.Contains("Enemy_Regular2/Sprite at (780, 185)", shown);
			// Killing Regular2 does not yet end the level. The last shot at (480, 267) does, and
			// it pays 75 cash.
			Assert.DoesNotContain("Results/Title", Do("aim 780 138", "wait 1", "tap ButtonFire", "show"));
			Do("aim 480 267", "wait 1", "tap ButtonFire", "wait 1");
			Assert.Equal("Mission completed", Text("Results/Title"));
			Assert.Equal("75", Text("Results/Cash"));
			NoErrors();
		}

		// The points an enemy of the open level stands on as time goes ('r' while it is hidden in retreat).
		string Track(string enemy, float seconds)
		{
			// The huge armor keeps the player alive through tracking runs of up to 30 seconds.
			GameManager.instance.playerController.armor = 1e6f;
			string seen = "";
			// Frames advance by Engine.frameStep until the given seconds have passed. A frame with
			// no active instance adds nothing.
			for (float t = 0f; t < seconds; t += Engine.frameStep)
			{
				Engine.Frame();
				System.Collections.Generic.List<GameObject> pool;
				GameObject go = EnemyPoolManager.instance.enemyPool.TryGetValue(enemy, out pool) ? pool.Find(o => o.active) : null;
				if (go == null)
				{
					continue;
				}
				EnemyController e = go.GetComponent<EnemyController>();
				SpawnPointsDepth depth = WaveManager.instance.spawnPointDepth[1];
				// This is the in-use point of depth 1 whose CurrentEnemy is this enemy. If there
				// is none, the frame records "?".
				int at = System.Array.FindIndex(depth.spawnPoints, p => p.beingUsed && p.CurrentEnemy == e);
				// Being more than 200 units below that point's end position counts as "r". Repeats
				// collapse: the frames r, 1, 1, 2, 2 give "r12".
				string now = at < 0 ? "?" : e.transform.position.y < depth.spawnPoints[at].endPoint.position.y - 200f ? "r" : at.ToString();
				if (!seen.EndsWith(now))
				{
					seen += now;
				}
			}
			return seen;
		}

		[Fact]
		public void MovesRetreatsBackupAndCivilians()
		{
			Open(3, 1);
			// Each string fixes the order of points one movement kind visits. For example, the
			// circular enemy goes 1, 2, 0 and round again.
			Assert.Equal("r12012", Track("Enemy_Circular", 30f));
			Open(4, 1);
			Assert.Equal("r12101", Track("Enemy_PingPong", 30f));
			Open(1, 5);
			Assert.Equal("r1r1r1", Track("Enemy_Retreat", 20f));
			Open(2, 0);
			Do("wait 1.6", "tap StoryDismiss");
			Assert.Equal("r1r0r2r0", Track("Enemy_RetreatRandom", 30f));
			Open(3, 0);
			Do("wait 1.6", "tap StoryDismiss");
			// The backup-retreat enemy comes out once and hides again, and two regular enemies are
			// then active.
			Assert.Equal("r1r", Track("Enemy_BackupRetreat", 30f));
			Assert.Equal(2, EnemyPoolManager.instance.enemyPool["Enemy_Regular"].FindAll(o => o.active).Count);

			Open(1, 3);
			// The shot at (480, 245) hits the civilian, shown by -100. Ending the level with
			// Return then scores 610.
			Do("wait 2.5", "aim 480 245", "wait 1", "tap ButtonFire", "wait 0.1");
			Assert.Equal("-100", Text("HeadshotEffect/Accurate"));
			Do("wait 1", "key Return");
			Assert.Equal("610", Text("Results/Score"));
		}

		[Fact]
		public void GrenadeFindsAMovedEnemyOnItsNewPoint()
		{
			Open(3, 1);
			// Ten seconds leave the circular enemy on point 2, with point 1 free again.
			Assert.Equal("r12", Track("Enemy_Circular", 10f));
			SpawnPointController[] points = WaveManager.instance.spawnPointDepth[1].spawnPoints;
			GameObject circular = EnemyPoolManager.instance.enemyPool["Enemy_Circular"][0];
			Assert.False(points[1].beingUsed);
			// Showing a grenade pickup and shooting it puts the grenade on the equipment button.
			// After Space, the circular enemy is back in the pool and point 2 is free.
			ItemSpawnManager.instance.spawnPoints[0].Show(Find<PowerUpController>("ItemSpawnManager/grenade_1"));
			Do("aim 100 470", "wait 0.5", "tap ButtonFire");
			Assert.Equal("grenade_1_icon", Find<UISprite>("ButtonUseEquipment/Icon").spriteName);
			Do("key Space", "wait 0.6");
			Assert.False(circular.active, "the grenade killed it and it went back to the pool");
			Assert.False(points[2].beingUsed);
			Assert.Equal(0.5f, Bar("EnemyProgressBar"), 3);
		}
	}
}
