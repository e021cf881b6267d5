/*
 * Parses a world definition TextAsset as XML into a World whose stages each map enemy type numbers
 * to prefab names and spawn distances and hold an ordered array of waves plus difficulty and
 * recommended gear. The other three static methods each reload the whole document to read one
 * attribute of the root world node: its name, its price, or an iap key mapped to a purchase ID
 * constant. No state is kept between calls, so each call parses the asset again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DataStructure;
using UnityEngine;

public class WorldXmlReader
{
	public static World ReadXML(TextAsset worldAsset)
	{
		XmlDocument xmlDocument = new XmlDocument();
		MemoryStream stream = new MemoryStream(worldAsset.bytes);
		XmlTextReader reader = new XmlTextReader(stream);
		// External resolution is turned off so the bundled file cannot pull in outside entities.
		reader.XmlResolver = null;
		xmlDocument.Load(reader);

		// Finds the root element named world; if the file has none, this returns null and the loop
		// below throws.
		XmlNode worldNode = xmlDocument.SelectSingleNode("world");
		List<Stage> stages = new List<Stage>();
		// Each child of the world node is one stage, in file order, which selectedLevel indexes.
		foreach (XmlNode stageNode in worldNode.ChildNodes)
		{
			Dictionary<int, string[]> typePrefab = new Dictionary<int, string[]>();
			Dictionary<int, int[]> typeDistance = new Dictionary<int, int[]>();
			List<Wave> waves = new List<Wave>();
			// These defaults stay in place for a stage that has no difficulty node.
			int difficulty = 0;
			string recEquipment = String.Empty;
			string recWeapon = String.Empty;
			// Children with other names are ignored, and a stage may hold any number of enemyType
			// and wave nodes.
			foreach (XmlNode node in stageNode.ChildNodes)
			{
				if (node.Name == "enemyType")
				{
					string[] values = new string[1];
					// A missing attribute makes the indexer return null, so reading Value throws.
					values[0] = node.Attributes["prefabs"].Value;
					// A single value has no comma and is kept as is; for example "3,1" becomes two
					// entries. Empty entries from a stray comma make int.Parse throw.
					if (values[0].Contains(","))
					{
						values = values[0].Split(new string[1]
						{
							","
						}, StringSplitOptions.None);
					}
					List<string> prefabs = new List<string>();
					foreach (string asset in values)
					{
						prefabs.Add(asset);
					}
					// A repeated type value throws on Add.
					typePrefab.Add(int.Parse(node.Attributes["value"].Value), prefabs.ToArray());
					// Distances are parsed the same way and stored under the same type value,
					// which keeps typePrefab and typeDistance keyed alike for spawning.
					values = new string[1];
					values[0] = node.Attributes["distances"].Value;
					if (values[0].Contains(","))
					{
						values = values[0].Split(new string[1]
						{
							","
						}, StringSplitOptions.None);
					}
					List<int> distances = new List<int>();
					foreach (string distance in values)
					{
						// int.Parse accepts surrounding spaces, so "1, 2" still yields 1 and 2.
						distances.Add(int.Parse(distance));
					}
					typeDistance.Add(int.Parse(node.Attributes["value"].Value), distances.ToArray());
				}
				if (node.Name == "wave")
				{
					string[] enemyValues = new string[1];
					enemyValues[0] = node.Attributes["enemies"].Value;
					if (enemyValues[0].Contains(","))
					{
						enemyValues = enemyValues[0].Split(new string[1]
						{
							","
						}, StringSplitOptions.None);
					}
					List<int> enemies = new List<int>();
					foreach (string enemy in enemyValues)
					{
						// These are type numbers that are looked up in typePrefab and typeDistance
						// when the wave spawns.
						enemies.Add(int.Parse(enemy));
					}
					// Any waitWave value other than "0" means wait.
					waves.Add(new Wave(node.Attributes["waitWave"].Value.Equals("0") ? false : true, XmlConvert.ToSingle(node.Attributes["delay"].Value), XmlConvert.ToSingle(node.Attributes["delayBetween"].Value), enemies.ToArray()));
				}
				if (node.Name == "difficulty")
				{
					// XmlConvert reads numbers in invariant format, so values such as "0.5" parse
					// the same under any locale.
					difficulty = XmlConvert.ToInt32(node.Attributes["value"].Value);
					recWeapon = node.Attributes["recommendedWeapon"].Value;
					recEquipment = node.Attributes["recommendedEquipment"].Value;
				}
			}
			stages.Add(new Stage(typePrefab, typeDistance, waves.ToArray(), difficulty, recWeapon, recEquipment));
		}
		return new World(stages.ToArray());
	}

	public static string GetWorldName(TextAsset worldAsset)
	{
		XmlDocument xmlDocument = new XmlDocument();
		MemoryStream stream = new MemoryStream(worldAsset.bytes);
		XmlTextReader reader = new XmlTextReader(stream);
		reader.XmlResolver = null;
		xmlDocument.Load(reader);

		XmlNode worldNode = xmlDocument.SelectSingleNode("world");
		return worldNode.Attributes["name"].Value;
	}

	public static int GetWorldPrice(TextAsset worldAsset)
	{
		XmlDocument xmlDocument = new XmlDocument();
		MemoryStream stream = new MemoryStream(worldAsset.bytes);
		XmlTextReader reader = new XmlTextReader(stream);
		reader.XmlResolver = null;
		xmlDocument.Load(reader);

		XmlNode worldNode = xmlDocument.SelectSingleNode("world");
		// A price that is not a whole number makes XmlConvert.ToInt32 throw.
		return XmlConvert.ToInt32(worldNode.Attributes["price"].Value);
	}

	public static string GetIapID(TextAsset worldAsset)
	{
		XmlDocument xmlDocument = new XmlDocument();
		MemoryStream stream = new MemoryStream(worldAsset.bytes);
		XmlTextReader reader = new XmlTextReader(stream);
		reader.XmlResolver = null;
		xmlDocument.Load(reader);

		XmlNode worldNode = xmlDocument.SelectSingleNode("world");
		switch (worldNode.Attributes["iap"].Value)
		{
			case "rio2":
				return Constants.IAP_CITY_RIO2;
			case "mexico":
				return Constants.IAP_CITY_MEXICO;
			case "mexico2":
				return Constants.IAP_CITY_MEXICO2;
			case "colombia":
				return Constants.IAP_CITY_COLOMBIA;
			case "colombia2":
				return Constants.IAP_CITY_COLOMBIA2;
			default:
				// An unknown iap value yields an empty ID.
				return string.Empty;
		}
	}
}
