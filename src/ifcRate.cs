/*
 * Shows the rate-us screen and reports where it was opened from; the callback given to Show runs
 * when Back closes the screen. Rating marks the pref and opens the store page but leaves the
 * screen up.
 */
using UnityEngine;
using System.Collections;

public class ifcRate : MonoBehaviour {
	public enum RateType{Forzado, Opciones, Nova, Nova5}
	System.Action endAction;
	RateType currentLocation;
	bool leftApp;

	public void Show(System.Action _action, RateType _location) {
		PopupResult.enteredRate = true;
		// Switching the overlay off before switching it on makes it run its enable step again,
		// even if it was already active.
		Interface.instance.rateNova.SetActive(false);
		currentLocation = _location;
		endAction = _action;
		gameObject.SetActive(true);
		Interface.instance.rateNova.SetActive(true);
		Analytics.RateUs(_location);
	}

	public void NovaTwitter() {
		StartCoroutine(OpenTwitterPageNova());
	}

	public void VallezoTwitter() {
		StartCoroutine(OpenTwitterPageVallezo());
	}

	/// <summary>
	/// Uses the same native-first, web-fallback link pattern as the options panel, without marking
	/// anything done.
	/// </summary>
	IEnumerator OpenTwitterPageNova() {
		leftApp = false;
		Application.OpenURL(ifcOptions.twNativeNova);
		yield return new WaitForSeconds(2f);
		if(!leftApp) {
			Application.OpenURL(ifcOptions.twWebNova);
		}
		leftApp = false;
	}

	IEnumerator OpenTwitterPageVallezo() {
		leftApp = false;
		Application.OpenURL(ifcOptions.twNativeVallezo);
		yield return new WaitForSeconds(2f);
		if(!leftApp) {
			Application.OpenURL(ifcOptions.twWebVallezo);
		}
		leftApp = false;
	}

	void OnApplicationFocus(bool status) {
		if(status) {
			leftApp = true;
		}
	}

	public void Back() {
		WoloAudio.WEvent("click_negative");
		gameObject.SetActive(false);
		endAction();
		Analytics.RateButton(Analytics.RateButtons.Back);
	}

	public void DoRate() {
		Options.rateDone.SetValue(true, false);
		Application.OpenURL(ifcOptions.rateWeb);
		Analytics.RateButton(Analytics.RateButtons.Rate);
	}
}
