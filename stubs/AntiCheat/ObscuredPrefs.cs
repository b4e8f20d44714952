// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes): values kept in PlayerPrefs under an obscured key, not encrypted.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		// As with the toolkit, PlayerPrefs under the plain key does not see an obscured value, nor the other way round.
		static string Key(string key) { return "obscured " + Convert.ToBase64String(Encoding.UTF8.GetBytes(key)); }

		static void Set(string key, string type, string value) { PlayerPrefs.SetString(Key(key), type + ":" + value); }

		// The stored text of a value of this type; null when there is none.
		static string Get(string key, string type)
		{
			string stored = PlayerPrefs.GetString(Key(key), null);
			return stored != null && stored.StartsWith(type + ":") ? stored.Substring(type.Length + 1) : null;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, "int") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key, float defaultValue) { return Get(key, "float") is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue; }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }

		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, "string", value); }

		public static bool GetBool(string key) { return GetBool(key, false); }
		public static bool GetBool(string key, bool defaultValue) { return Get(key, "bool") is string s ? s == "1" : defaultValue; }
		public static void SetBool(string key, bool value) { Set(key, "bool", value ? "1" : "0"); }
	}
}
