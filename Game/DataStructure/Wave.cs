namespace DataStructure
{
	/// <summary>
	/// One wave: the enemy type values it spawns, delayBetween seconds apart; with waitWave it
	/// starts only once the field is clear.
	/// </summary>
	public class Wave
	{
		public bool waitWave;
		public float delay;
		public float delayBetween;
		public int[] enemies;

		public Wave(bool waitWave, float delay, float delayBetween, int[] enemies)
		{
			this.waitWave = waitWave;
			this.delay = delay;
			this.delayBetween = delayBetween;
			this.enemies = enemies;
		}
	}
}
