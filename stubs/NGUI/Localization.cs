// Stand-in for NGUI (the UI package): localization from "key = value" text assets, and the label that follows it.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	public static Localization instance;

	public TextAsset[] languages;
	[SerializeField] string mLanguage;
	Dictionary<string, string> mDict = new Dictionary<string, string>();

	// Loaded here so that others can Get from their own Awake or Start.
	void Awake ()
	{
		instance = this;
		if (languages != null && languages.Length > 0 && languages[0] != null) Load(languages[0]);
	}

	// Setting it loads the language asset of that name and tells every active object (OnLocalize).
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			TextAsset asset = null;
			if (languages != null) foreach (TextAsset a in languages) if (a != null && a.name == value) asset = a;
			if (asset == null) return;
			Load(asset);
			foreach (GameObject go in new List<GameObject>(Engine.Objects))
				if (go != null && go.active) go.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	// The value in the current language, or the key itself where it has none.
	public string Get (string key)
	{
		string v;
		return key != null && mDict.TryGetValue(key, out v) ? v : key;
	}

	void Load (TextAsset asset)
	{
		mLanguage = asset.name;
		mDict.Clear();
		foreach (string line in asset.text.Split('\n'))
		{
			int i = line.IndexOf(" = ");
			if (i >= 0) mDict[line.Substring(0, i).Trim()] = line.Substring(i + 3).TrimEnd('\r');
		}
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	void Start () { mStarted = true; Localize(); }

	void OnEnable () { if (mStarted) Localize(); }

	// Reaches disabled components too; a disabled one leaves its label alone.
	void OnLocalize () { if (enabled) Localize(); }

	void Localize ()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && Localization.instance != null && !string.IsNullOrEmpty(key)) label.text = Localization.instance.Get(key);
	}
}
