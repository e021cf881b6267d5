using UnityEngine;

/// <summary>
/// Kept across scenes: the world files, the chosen world and level, and the flags the next scene
/// acts on. Only the first instance is kept; a later copy destroys its own object.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public static LevelManager instance;

	public TextAsset[] worldsXML;
	[HideInInspector]
	public string[] worldIAPIDs;
	[HideInInspector]
	public int[] worldPrices;

	// 1-based: world 1 is worldsXML[0].
	public int selectedWorld = 1;
	public int selectedLevel;

	// True while the gameplay tutorial is due; choosing a level to play clears it.
	[HideInInspector]
	public bool loadTutorial;
	// Read and cleared by the main menu when it opens.
	[HideInInspector]
	public bool nextLevel;
	[HideInInspector]
	public bool storePanel;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		loadTutorial = GameKeys.GetTutorialGameplayEnded() != 1;

		worldIAPIDs = new string[worldsXML.Length];
		worldPrices = new int[worldsXML.Length];
		for (int i = 0; i < worldsXML.Length; i++)
		{
			worldIAPIDs[i] = WorldXmlReader.GetIapID(worldsXML[i]);
			worldPrices[i] = WorldXmlReader.GetWorldPrice(worldsXML[i]);
		}
	}

	void Start()
	{
		if (instance != this)
		{
			return;
		}
		if (GameKeys.HaveSelectedLanguage() && SwitchFont.instance)
		{
			SwitchFont.instance.SelectLanguage(GameKeys.GetLanguage());
		}
	}

	public void SelectWorld(int world)
	{
		selectedWorld = world;
	}

	public void SelectLevel(int level)
	{
		selectedLevel = level;
		loadTutorial = false;
	}
}
