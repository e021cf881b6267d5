/*
 * Creates the objects that outlive scene loads and sets their fields: language text files, a font
 * switcher with one shared font, six world files, store and service objects, a get-cash popup and
 * a loading manager. Build makes them in a fixed order through Keep, which marks each object so it
 * survives loading.
 */
using UnityEngine;

namespace Host
{
	// The objects built once at the start and kept across scenes, in the order their Awakes and Starts need.
	public static class Kept
	{
		public static readonly string[] Languages = { "English", "Portuguese" };

		public static void Build()
		{
			Localization localization = Keep<Localization>("Localization");
			// The array is sized from Languages, so entry i holds the text file of Languages[i]; a
			// missing resource leaves that entry null.
			localization.languages = new TextAsset[Languages.Length];
			for (int i = 0; i < Languages.Length; i++)
			{
				localization.languages[i] = (TextAsset)Resources.Load("Localization/" + Languages[i]);
			}

			// One reference font the labels would use; each language group loads its own font into it.
			SwitchFont switchFont = Keep<SwitchFont>("SwitchFont");
			switchFont.fonts = new UIFont[] { Kit.Add<UIFont>("MainFont", switchFont.transform) };
			switchFont.ocidental = new string[] { "Font_Ocidental" };
			switchFont.chinese = new string[] { "Font_Chinese" };
			switchFont.korean = new string[] { "Font_Korean" };
			switchFont.fontIDs = new int[] { 0, 0 };
			foreach (string font in new string[] { "Font_Ocidental", "Font_Chinese", "Font_Korean" })
			{
				// Each factory captures its own loop variable, so "Fonts/Font_Chinese" builds an
				// object named Font_Chinese.
				Engine.RegisterPrefab("Fonts/" + font, () => new GameObject(font).AddComponent<UIFont>().gameObject);
			}

			LevelManager levelManager = Keep<LevelManager>("LevelManager");
			levelManager.worldsXML = new TextAsset[6];
			for (int i = 0; i < levelManager.worldsXML.Length; i++)
			{
				// Files are numbered from 1, so i = 0 loads "Worlds/world1" and i = 5 loads
				// "Worlds/world6".
				levelManager.worldsXML[i] = (TextAsset)Resources.Load("Worlds/world" + (i + 1));
			}

			Keep<IAP>("IAP");

			Engine.RegisterPrefab("PlayHavenRequester", () => new GameObject("Requester").AddComponent<PlayHavenContentRequester>().gameObject);
			PlayHavenPlugin playHaven = Keep<PlayHavenPlugin>("PlayHaven");
			playHaven.gameObject.AddComponent<PlayHavenManager>().enabled = false;
			playHaven.requestPrefab = (GameObject)Resources.Load("PlayHavenRequester");
			playHaven.requests = new string[] { "game_launch" };

			Keep<FacebookPlugin>("FacebookPlugin");
			Keep<Flurry>("Flurry");
			Keep<ChartBoost>("ChartBoost");

			// The get-cash popup, with the button that closes it (PopupGetCash.Dismiss).
			GameObject popup = Keep<PopupGetCash>("PopupGetCash").gameObject;
			// The layer is set before the button is made, because Kit.Obj copies the parent's
			// layer, so the button also lands on the UI layer.
			popup.layer = Kit.UILayer;
			Kit.Button("ButtonClose", popup.transform, popup, "Dismiss");

			Keep<LoadingManager>("LoadingManager");
		}

		static T Keep<T>(string name) where T : Component
		{
			GameObject go = new GameObject(name);
			// Without this, the object and its component would be destroyed on the next scene
			// load.
			Object.DontDestroyOnLoad(go);
			return go.AddComponent<T>();
		}
	}
}
