/*
 * Loads the world files from Resources through WorldXmlReader and checks what it reads. For one
 * stage this covers the stage count, each enemy type's prefab list and distances, the waves with
 * their wait flags, enemies and delays, and the difficulty and recommendations. For every world it
 * covers the store id and the price.
 */
using DataStructure;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WorldFileTests : Play
	{
		static TextAsset World(int n)
		{
			return (TextAsset)Resources.Load("Worlds/world" + n);
		}

		[Fact]
		public void ReadsTypesWavesAndDifficulty()
		{
			World world = WorldXmlReader.ReadXML(World(1));
			Assert.Equal(10, world.stages.Length);
			// Index 6 is the seventh stage of world 1, which has three enemy types and three
			// waves.
			Stage stage = world.stages[6];
			Assert.Equal(new[] { "Enemy_Regular" }, stage.typePrefab[0]);
			Assert.Equal(new[] { "Enemy_Retreat" }, stage.typePrefab[1]);
			Assert.Equal(new[] { "Enemy_Civilian" }, stage.typePrefab[2]);
			Assert.Equal(new[] { 0, 1 }, stage.typeDistance[0]);
			Assert.Equal(new[] { 1, 2 }, stage.typeDistance[1]);
			Assert.Equal(new[] { 0 }, stage.typeDistance[2]);
			Assert.Equal(3, stage.waves.Length);
			Assert.False(stage.waves[0].waitWave);
			Assert.True(stage.waves[1].waitWave);
			Assert.Equal(new[] { 0, 1 }, stage.waves[0].enemies);
			Assert.Equal(new[] { 2, 0 }, stage.waves[1].enemies);
			Assert.Equal(new[] { 1 }, stage.waves[2].enemies);
			Assert.Equal(1f, stage.waves[2].delay);
			Assert.Equal(1f, stage.waves[2].delayBetween);
			Assert.Equal(1, stage.stageDifficulty);
			Assert.Equal("pistol", stage.recommendedWeapon);
			Assert.Equal("medkit_1", stage.recommendedEquipment);
			// A type can list more than one prefab, as in world 2's stage at index 4.
			Assert.Equal(new[] { "Enemy_Retreat", "Enemy_RetreatRandom" }, WorldXmlReader.ReadXML(World(2)).stages[4].typePrefab[1]);
			Assert.Equal(2f, WorldXmlReader.ReadXML(World(1)).stages[2].waves[0].delayBetween);
		}

		[Fact]
		public void WorldPricesAndStoreIds()
		{
			// World n is compared with entry n - 1 of both arrays, and the prices rise by 1000 per
			// world from 1500 at world 2.
			string[] ids = { "", Constants.IAP_CITY_RIO2, Constants.IAP_CITY_MEXICO, Constants.IAP_CITY_MEXICO2,
				Constants.IAP_CITY_COLOMBIA, Constants.IAP_CITY_COLOMBIA2 };
			int[] prices = { 0, 1500, 2500, 3500, 4500, 5500 };
			for (int n = 1; n <= 6; n++)
			{
				Assert.Equal(ids[n - 1], WorldXmlReader.GetIapID(World(n)));
				Assert.Equal(prices[n - 1], WorldXmlReader.GetWorldPrice(World(n)));
			}
		}
	}
}
