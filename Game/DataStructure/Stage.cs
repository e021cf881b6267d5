using System.Collections.Generic;

namespace DataStructure
{
	/// <summary>
	/// One stage of a world: per enemy type value, the prefab names and the distances it may take;
	/// the waves; the difficulty (0 easy, 1 medium, 2 hard) and the recommended weapon and item ids.
	/// </summary>
	public class Stage
	{
		public Dictionary<int, string[]> typePrefab;
		public Dictionary<int, int[]> typeDistance;
		public Wave[] waves;
		public int stageDifficulty;
		public string recommendedWeapon;
		public string recommendedEquipment;

		public Stage(Dictionary<int, string[]> typePrefab, Dictionary<int, int[]> typeDistance, Wave[] waves, int stageDifficulty, string recommendedWeapon, string recommendedEquipment)
		{
			this.typePrefab = typePrefab;
			this.typeDistance = typeDistance;
			this.waves = waves;
			this.stageDifficulty = stageDifficulty;
			this.recommendedWeapon = recommendedWeapon;
			this.recommendedEquipment = recommendedEquipment;
		}
	}
}
