/*
 * Drives the survival screen. Show resets it to the saved best round count. SetScore runs Show,
 * then reveals the finished game's rounds and the new-record badge. Play starts a veil and hands
 * it the steps that hide the screen and set up the survival level.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The survival screen: the best score, Play, and a finished game's score.
/// </summary>
public class ifcSurvival1 : MonoBehaviour {
	public Text best;
	public Text score;
	public GameObject scoreObject;
	public GameObject newRecord;

	public void Show() {
		gameObject.SetActive(true);
		scoreObject.SetActive(false);
		newRecord.SetActive(false);
		best.text = Profile.currentProfile.endless.rounds.ToString();
	}

	public void Play() {
		MelvovexAudio.WEvent("click_positive", 0f, 1f, 1f);
		MelvovexAudio.WEvent("enter_game", 0f, 1f, 1f);
		Interface.instance.StartUberveil(1f, 0f, ifcIngame.instance.pallete1[0], () => {
			gameObject.SetActive(false);
			Game2.instance.SetupLevel(Level.survival);
			Interface.instance.UpdateVisible();
		});
	}

	public void Hide() {
		WoloAudio.WEvent("click_negative");
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Show runs first because it hides the score and the badge; both are turned back on after it.
	/// </summary>
	public void SetScore(int _rounds, bool _record) {
		Show();
		score.text = _rounds.ToString();
		scoreObject.SetActive(true);
		newRecord.SetActive(_record);
	}
}
