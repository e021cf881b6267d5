using UnityEngine;

/// <summary>
/// Lives in the start scene and is kept across scenes. At the program's start it requests the
/// launch ad and opens the gameplay tutorial while it is due, else the main menu.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	public static LoadingManager instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if (PlayHavenPlugin.instance)
		{
			PlayHavenPlugin.instance.Request("game_launch");
		}

		if (LevelManager.instance.loadTutorial)
		{
			LoadLevel("Gameplay");
		}
		else
		{
			LoadLevel("MainMenu");
		}
	}

	/// <summary>
	/// A scene left paused (quit from the pause screen, a failed level) opens with time running.
	/// </summary>
	public void LoadLevel(string name)
	{
		Time.timeScale = 1f;
		Application.LoadLevel(name);
	}
}
