/*
 * Turns each game event into a Unity Analytics custom event. Every public method calls Send with
 * an event name and alternating field names and values, and Send packs those pairs into a
 * dictionary for CustomEvent. Enum arguments are sent as their member names, so renaming a member
 * changes the recorded value.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's events, each handed with its values to Unity's analytics.
/// </summary>
public static class Analytics {
	public enum MenuButtons {Campana, Endless, Battle}
	public enum OptionsButtons {Exit, BackToMenu, Sound, Music, GCenter, ColorHelp, Tips, Quit, LanguageEnglish, LanguageSpanish, RateUs, Facebook, Twitter, MoreGames, Credits, Code, Ranking, Achievement}
	public enum CampanaButtons {Nivel1, Flechita, Swipe, Opciones}
	public enum ChangedConstellationType {Menu, Flechita, Swipe, GameOver}
	public enum RateButtons {Rate, Back}

	/// <summary>
	/// _values alternates name and value, so ("level", 3, "tries", 2) becomes {level: 3, tries: 2}.
	/// Each name must be a string and may appear only once, because Dictionary.Add throws on a
	/// repeated key. With no values the event carries an empty dictionary.
	/// </summary>
	static void Send(string _name, params object[] _values) {
		Dictionary<string, object> data = new Dictionary<string, object>();
		for (int i = 0; i < _values.Length; i += 2) {
			data.Add((string)_values[i], _values[i + 1]);
		}
		UnityEngine.Analytics.Analytics.CustomEvent(_name, data);
	}

	/// <summary>
	/// No analytics event reads a pref of its own, so none is registered.
	/// </summary>
	public static void AddPrefs() {
	}

	/// <summary>
	/// MenuButtons.Battle, for example, is sent as button "Battle".
	/// </summary>
	public static void MenuButton(MenuButtons _button) { Send("MenuButton", "button", _button.ToString()); }
	public static void OptionsButton(OptionsButtons _button) { Send("OptionsButton", "button", _button.ToString()); }
	public static void EnterOptions() { Send("EnterOptions"); }
	public static void BajarCampana() { Send("BajarCampana"); }
	public static void BajarCampanaButton(CampanaButtons _button) { Send("BajarCampanaButton", "button", _button.ToString()); }
	public static void ChangedConstellation(ChangedConstellationType _type) { Send("ChangedConstellation", "type", _type.ToString()); }
	public static void ReturnFromBackground() { Send("ReturnFromBackground"); }

	/// <summary>
	/// The record's id and tries are read when this runs, so the event sends the counts the record
	/// holds at that moment.
	/// </summary>
	public static void StartGame(Record _record) {
		Send("StartGame", "level", _record.id, "tries", _record.tries);
	}

	public static void FinishedCampaign(Record _record, bool _won, int _rounds, float _time, int _errors) {
		Send("FinishedCampaign", "level", _record.id, "won", _won, "rounds", _rounds, "time", _time, "errors", _errors, "played", _record.timesPlayed);
	}

	/// <summary>
	/// Only the stored best comes from the record, under "best"; the run's own score, time and
	/// errors come from the arguments.
	/// </summary>
	public static void FinishedSurvival(Record _record, int _score, float _time, int _errors) {
		Send("FinishedSurvival", "score", _score, "best", _record.rounds, "time", _time, "errors", _errors);
	}

	public static void FinishedBattle(Record _record) {
		Send("FinishedBattle", "played", _record.timesPlayed);
	}

	public static void PurcheasedPremium() { Send("PurchasedPremium"); }
	public static void UpgradeV(bool _shown) { Send("UpgradeV", "shown", _shown); }
	public static void UpgradeVBought() { Send("UpgradeVBought"); }
	public static void UpgradeVBuyPress() { Send("UpgradeVBuyPress"); }
	public static void UpgradeVVideo() { Send("UpgradeVVideo"); }
	public static void SeeAd() { Send("SeeAd"); }
	public static void RateUs(ifcRate.RateType _location) { Send("RateUs", "location", _location.ToString()); }
	public static void RateButton(RateButtons _button) { Send("RateButton", "button", _button.ToString()); }
	public static void SeenNovaRate() { Send("SeenNovaRate"); }
	public static void SeenShare() { Send("SeenShare"); }
	public static void PressedShare() { Send("PressedShare"); }
}
