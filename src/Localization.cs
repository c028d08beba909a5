using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The texts of the current language (Options.language: 0 English, 1 Spanish), read from
/// Resources/lang_en and lang_es: one text a line, "category|id|text".
/// </summary>
public static class Localization {
	const string defaultCategory = "game";
	static readonly string[] files = new string[] { "lang_en", "lang_es" };
	static Dictionary<string, string> texts;

	public static void Initialize() {
		texts = new Dictionary<string, string>();
		TextAsset data = Resources.Load(files[Options.language.content]) as TextAsset;
		foreach (string line in data.text.Split('\n')) {
			string[] parts = line.TrimEnd('\r').Split(new char[] { '|' }, 3);
			if(parts.Length == 3) texts[parts[0] + "|" + parts[1]] = parts[2];
		}
	}

	public static string GetText(int _id) {
		return GetText(defaultCategory, _id);
	}

	public static string GetText(string _category, int _id) {
		return GetText(_category, _id, true);
	}

	/// <summary>
	/// With _lineBreaks, a "\n" written in the file becomes a line break.
	/// </summary>
	public static string GetText(string _category, int _id, bool _lineBreaks) {
		string text;
		if(!texts.TryGetValue(_category + "|" + _id, out text)) return _category + "_" + _id;
		return _lineBreaks ? text.Replace("\\n", "\n") : text;
	}
}
