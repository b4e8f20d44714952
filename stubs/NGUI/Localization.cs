// Stand-in for NGUI's Localization (2.x API): loads "key = value" lines of the chosen language TextAsset.
using System.Collections.Generic;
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
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public string currentLanguage
	{
		get
		{
			if (mLanguage == null) Pick();
			return mLanguage;
		}
		set
		{
			if (mLanguage == value) return;
			TextAsset asset = Find(value);
			if (asset == null) return;
			mDictionary.Clear();
			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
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

	public string Get(string key)
	{
		if (mLanguage == null) Pick();
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}
}
