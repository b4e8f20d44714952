// Stand-in for NGUI's Localization (2.x API): the chosen language among its TextAssets, kept in PlayerPrefs.
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInst;

	public static Localization instance
	{
		get
		{
			if (mInst == null) mInst = Object.FindObjectOfType(typeof(Localization)) as Localization;
			return mInst;
		}
	}

	public TextAsset[] languages;

	string mLanguage;

	public string currentLanguage
	{
		get
		{
			if (mLanguage == null) Pick();
			return mLanguage;
		}
		// Records the name only; NGUI also loads that language's strings and broadcasts
		// OnLocalize.
		set
		{
			if (mLanguage == value) return;
			if (Find(value) == null) return;
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
		}
	}

	void Awake()
	{
		if (mInst == null) mInst = this;
		if (mLanguage == null) Pick();
	}

	void Pick()
	{
		string first = languages != null && languages.Length > 0 && languages[0] != null ? languages[0].name : null;
		string saved = PlayerPrefs.GetString("Language", first);
		currentLanguage = Find(saved) != null ? saved : first;
	}

	TextAsset Find(string name)
	{
		if (languages == null || string.IsNullOrEmpty(name)) return null;
		foreach (TextAsset a in languages)
			if (a != null && a.name == name) return a;
		return null;
	}
}
