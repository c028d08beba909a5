/*
 * Fills the result popup from the current level, the game's outcome and the profile's record, and
 * on Back hides it and refreshes the interface. Show lights one star object per point earned, none
 * on a loss, picks clock or number formatting, and toggles the rate prompt. Without premium it
 * counts shown results in the saved "ad_count" and shows an interstitial on every third one, e.g.
 * counts 3, 6 and 9.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result of a campaign level: its stars, this game's value, the best record and the players'
/// average.
/// </summary>
public class PopupResult : PopUp {
	/// <summary>
	/// Static, so it holds across every showing; while true the rate prompt stays hidden even after
	/// a win.
	/// </summary>
	public static bool enteredRate;

	public GameObject[] stars;
	public Text title;
	public Text value;
	public Text best;
	public Text average;

	public void Show(bool _won) {
		Show();
		Game2 g = Game2.instance;
		Level l = g.currentLevel;
		Record r = Profile.currentProfile.records[l.index];
		int s = _won ? g.CalcPoints() : 0;
		for (int i = 0; i < stars.Length; i++) stars[i].SetActive(i < s);
		// Levels starred by total time, except time-attack ones, show a clock; all others show
		// rounds done. A lost timed game passes -1, so its value shows as "-".
		bool byTime = l.sequencer != Level.Sequencer.TimeAttack && l.starValue == Level.StarValue.TotalTime;
		title.text = Localization.GetText(1) + " " + (l.index + 1);
		value.text = Format(byTime, byTime ? (_won ? g.time : -1f) : g.roundsDone);
		best.text = r.stars > 0 ? r.mainValue : "-";
		average.text = Format(byTime, AverageSystem.instance.GetAverage(l.id));
		Interface.instance.rateNova.SetActive(_won && !Options.rateDone.content && !enteredRate);
		if(!Purchases.premium.content) {
			int n = SaveCentral.GetInt("ad_count") + 1;
			SaveCentral.SetInt("ad_count", n);
			if(n % 3 == 0) Publi_IronSource.instance.ShowInterstitial();
		}
	}

	/// <summary>
	/// Below zero and float.MaxValue both mean there is no value. Time is floored to whole seconds,
	/// so 125.7 gives 125, then "02:05".
	/// </summary>
	static string Format(bool _time, float _value) {
		if(_value < 0f || _value == float.MaxValue) return "-";
		int t = Mathf.FloorToInt(_value);
		return _time ? (t / 60).ToString("00") + ":" + (t % 60).ToString("00") : _value.ToString("0.#");
	}

	/// <summary>
	/// To the zone map; Escape calls it with true.
	/// </summary>
	public void Back(bool _escape) {
		if(!showing) return;
		WoloAudio.WEvent(_escape ? "click_negative" : "click_positive");
		Interface.instance.rateNova.SetActive(false);
		Hide();
		Interface.instance.UpdateVisible();
	}
}
