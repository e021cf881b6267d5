using UnityEngine;

/// <summary>
/// Put this script on your UIPopupList and it will automatically set it up to have the list of language options from the Localization class.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// Fills the popup from the loaded language assets and selects the current language.
		UpdateList();

		// Set callbacks
		mList.eventReceiver = gameObject;
		mList.functionName = "OnLanguageSelection";
	}

	void UpdateList ()
	{
		if (Localization.instance != null && Localization.instance.languages != null)
		{
			// Clear the list
			mList.items.Clear();

			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];
				// Missing language assets are skipped, so the list can be shorter than the
				// languages array.
				if (asset != null) mList.items.Add(asset.name);
			}
			mList.selection = Localization.instance.currentLanguage;
		}
	}

	/// <summary>
	/// Called by the popup through eventReceiver and functionName with the chosen asset name.
	/// </summary>
	void OnLanguageSelection (string language)
	{
		if (SwitchFont.instance != null)
		{
			SwitchFont.instance.SelectLanguage(mList.items.IndexOf(language));
		}
		else if (Localization.instance != null)
		{
			Localization.instance.currentLanguage = language;
		}
	}
}
