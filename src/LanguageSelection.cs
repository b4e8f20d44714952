/*
 * Fills the popup with the names of the localization language assets and selects the current
 * language. The popup's choice is then routed back, and the current language is set by that name.
 */
using UnityEngine;

/// <summary>
/// Lets the user select the language at run-time from a popup list.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		UpdateList();
		
		mList.eventReceiver = gameObject;
		// The handler is named by a string, so renaming OnLanguageSelection also requires changing
		// this value.
		mList.functionName = "OnLanguageSelection";
	}

	void UpdateList ()
	{
		// If Localization has no instance or no languages yet, the popup's existing items are left
		// untouched.
		if (Localization.instance != null && Localization.instance.languages != null)
		{
			mList.items.Clear();
			
			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];
				// Null assets are skipped, so popup item positions may not line up with indexes in
				// the languages array.
				if (asset != null) mList.items.Add(asset.name);
			}

			mList.selection = Localization.instance.currentLanguage;
		}
	}

	void OnLanguageSelection (string language)
	{
		// The chosen name is passed straight through and is not checked against the list.
		if (Localization.instance != null)
			Localization.instance.currentLanguage = language;
	}
}
