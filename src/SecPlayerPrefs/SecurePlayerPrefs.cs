/*
 * Wraps Unity's PlayerPrefs call for call, each read taking the caller's default, with values
 * stored unchanged.
 */
namespace SecPlayerPrefs
{
	using UnityEngine;

	/// <summary>
	/// The game's prefs storage; hands every value on to PlayerPrefs. Longs are kept as strings,
	/// since PlayerPrefs has no long type.
	/// </summary>
	public static class SecurePlayerPrefs
	{
		public static int GetInt(string _key, int _default)
		{
			return PlayerPrefs.GetInt(_key, _default);
		}

		public static void SetInt(string _key, int _value)
		{
			PlayerPrefs.SetInt(_key, _value);
		}

		public static long GetLong(string _key, long _default)
		{
			long value;
			// A missing key reads back as an empty string, which fails to parse, as does a
			// non-numeric or out-of-range string; each case gives _default.
			return long.TryParse(PlayerPrefs.GetString(_key, string.Empty), out value) ? value : _default;
		}

		public static void SetLong(string _key, long _value)
		{
			PlayerPrefs.SetString(_key, _value.ToString());
		}

		public static float GetFloat(string _key, float _default)
		{
			return PlayerPrefs.GetFloat(_key, _default);
		}

		public static void SetFloat(string _key, float _value)
		{
			PlayerPrefs.SetFloat(_key, _value);
		}

		public static string GetString(string _key, string _default)
		{
			return PlayerPrefs.GetString(_key, _default);
		}

		public static void SetString(string _key, string _value)
		{
			PlayerPrefs.SetString(_key, _value);
		}

		public static bool HasKey(string _key)
		{
			return PlayerPrefs.HasKey(_key);
		}

		/// <summary>
		/// Forces pending PlayerPrefs changes to disk; without it, sets are written only when Unity
		/// saves on its own, such as at quit.
		/// </summary>
		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
