namespace DataStructure
{
	/// <summary>
	/// One world file: its stages in file order, indexed by LevelManager.selectedLevel.
	/// </summary>
	public class World
	{
		public Stage[] stages;

		public World(Stage[] stages)
		{
			this.stages = stages;
		}
	}
}
