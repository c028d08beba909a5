/*
 * Sends promo codes to the promo server and applies what a successful redemption returns: an
 * underscore-separated list of type and value pairs that can unlock premium or merge stored prefs.
 * Failure messages become an error number for the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CodeStats {

	private static Dictionary<string, int> lo;
	private static bool initialized = false;
	public static bool parafernalia = false;
	public static bool force_parafernalia = false;

	public static void Initialize () {
		if (!initialized) {
			PromoCodeServer.instance.OnCodeRedeemSuccess += Success;
			PromoCodeServer.instance.OnCodeRedeemFailure += Failure;
			initialized = true;
		}
	}

	public static void Redeem (string _code) {
		Debug.Log ("SEND CODE: " + _code);
		PromoCodeServer.instance.RedeemPromoCode(_code);
	}

	public static void Success (string _id) {
		Debug.Log ("CODE SUCCESS: " + _id);
		bool premium = ProcessCode (_id);
		Code.instance.Success (premium);
	}

	public static void Failure (string _message) {
		int code = 0;
		if (_message.Contains ("this device")) {
			code = 1;
		} else if (_message.Contains ("longer available")) {
			code = 2;
		}
		Debug.Log ("CODE FAILURE: " + _message);
		Code.instance.Failure (code);
	}

	static bool ProcessCode (string _code) {
		bool prem = false;
		string[] lines = _code.Split ('_');
		// Tokens are read in pairs, so "iap_X_pref_Y" gives (iap,X) then (pref,Y), and an odd last
		// token is ignored. With the short-circuit ||, once a pair returns true the later pairs
		// are not processed.
		for (int i = 0; i < lines.Length / 2; i++) {
			prem = prem || ProcessLine (lines [i * 2], lines [i * 2 + 1]);
		}
		return prem;
	}

	static bool ProcessLine (string _type, string _num) {
		bool prem = false;
		switch (_type) {
			case "iap":
				prem = prem || ProcessIAP (_num);
				break;
			case "pref":
				ProcessPref (_num);
				break;
		}
		return prem;
	}

	static bool ProcessIAP (string _entry) {
		bool prem = false;
		if (_entry == "symmetria.spremium") {
			prem = true;
			Purchases.premium.SetValue (true, false);
		}
		return prem;
	}

	static void ProcessPref (string _entry) {
		// The first '|' part is trimmed into a key and a flag, the whole part array, key part
		// included, goes to Merge from index 0, and everything is saved.
		string[] lines = _entry.Split ('|');
		SaveCentral.keyTrim t = SaveCentral.TrimKey (lines [0]);
		Pref pref = SaveCentral.GetPref (t.key);
		pref.Merge (0, lines, t.over);
		SaveCentral.Save ();
	}
}
