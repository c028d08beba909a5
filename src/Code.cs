/*
 * Drives the promo-code panel: Continue trims and upper-cases the entry and passes it to
 * CodeStats, whose server callbacks later call Success or Failure on the shared instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Code : MonoBehaviour {
	public InputField field;
	public Text message;
	public Color textError;
	public Color textNormal;
	public Color textSuccess;
	public static Code instance = null;

	public GameObject codeMode;

	/// <summary>
	/// Only the first enabled panel becomes the shared instance and wires CodeStats to the server
	/// events, so later enables add no second subscription.
	/// </summary>
	public void OnEnable() {
		if (instance == null) {
			instance = this;
			CodeStats.Initialize ();
		}
	}

	public void Show () {
		codeMode.SetActive (true);
		field.text = string.Empty;
		message.text = Localization.GetText (20);
		message.color = textNormal;
		field.ActivateInputField ();
		RefreshMessage (null);
	}

	public void Hide () {
		codeMode.SetActive (false);
		field.DeactivateInputField ();
	}

	public void RefreshMessage (string _mes) {
		int t = 21;
		if (field.text.Length < 6) {
			t = 20;
		}
		message.text = Localization.GetText (t);
		message.color = textNormal;
	}

	public void Failure (int _error) {
		// The error number selects an entry from the "codeerrors" table; CodeStats sends 0, 1 or
		// 2.
		message.text = Localization.GetText ("codeerrors", _error);
		message.color = textError;
	}

	public void Success (bool _hasPremium) {
		message.text = Localization.GetText (_hasPremium ? 18 : 19);
		message.color = textSuccess;
	}

	public void Continue () {
		WoloAudio.WEvent ("click_positive");
		string inputCode = field.text;
		inputCode = inputCode.Trim ();
		inputCode = inputCode.ToUpper ();
		CodeStats.Redeem (inputCode);
	}
}
