/*
 * Exposes the game's settings and one-time flags as static preference handles that other screens
 * read through content and change through SetValue. Initialize must run before any screen touches
 * them, because every field stays null until then.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class Options {
	public static PrefBool music;
	public static PrefBool sound;
	public static PrefInt language;
	public static PrefBool rateDone;
	public static PrefBool facebookDone;
	public static PrefBool twitterDone;
	public static PrefBool hints;
	public static PrefBool gCenter;
	public static PrefBool colorHelp;

	public static void Initialize() {
		// An as cast yields null when the stored pref has some other type, so a mismatched key
		// leaves its field null.
		gCenter = SaveCentral.GetPref("gCenter") as PrefBool;
		colorHelp = SaveCentral.GetPref("colorHelp") as PrefBool;
		language = SaveCentral.GetPref("language") as PrefInt;
		music = SaveCentral.GetPref("music") as PrefBool;
		sound = SaveCentral.GetPref("sound") as PrefBool;
		rateDone = SaveCentral.GetPref("rateDone") as PrefBool;
		facebookDone = SaveCentral.GetPref("facebookDone") as PrefBool;
		twitterDone = SaveCentral.GetPref("twitterDone") as PrefBool;
		hints = SaveCentral.GetPref("hints") as PrefBool;
	}
}
