/*
 * Runs the slide-in options panel: toggles for music, sound, hints, color help and Google Play
 * Games, the language choice, and links to social pages, the store and other popups. Each toggle
 * flips its pref, and Refresh then repaints every control from the prefs, so toggle state lives
 * only there. Social links try the native app first and fall back to the web page if the app never
 * took focus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ifcOptions : PopUp {
	enum WaitingType {None, Twitter, Facebook, Rate};
	/// <summary>
	/// Set by OnApplicationFocus when the app loses focus; the link coroutines read it to tell
	/// whether a native app opened.
	/// </summary>
	bool leftApp;

	/// <summary>
	/// True while the panel is in, from 10% of the enter slide until the exit starts.
	/// </summary>
	public static bool deployed = false;
	public const string fbNative = "fb://page/000000000000000";
	public const string fbWeb = "https://www.facebook.com/000000000000000/";
	public const string twNative = "twitter:///user?screen_name=ExampleStudio";
	public const string twWeb = "https://www.twitter.com/ExampleStudio/";
	public const string twNativeNova = "twitter:///user?screen_name=ExampleArtistOne";
	public const string twWebNova = "https://www.twitter.com/ExampleArtistOne/";
	public const string twNativeVallezo = "twitter:///user?screen_name=ExampleArtistTwo";
	public const string twWebVallezo = "https://www.twitter.com/ExampleArtistTwo/";
	public const string rateWeb = "https://play.google.com/store/apps/details?id=com.examplestudio.symmetria";
	public const string moreWeb = "https://play.google.com/store/apps/developer?id=Example+Studio";
	
	public GameObject[] languages;
	public Text[] languagest;
	public GameObject music;
	public Text musict;
	public GameObject sound;
	public Text soundt;
	public GameObject code;
	public Code codes;
	public GameObject restore;

	public GameObject back;
	public RectTransform parentRect;
	public ScrollRect scroll;

	public Text textFacebook;
	public Text textTwitter;
	public Text id;
	public Text version;

	public GameObject tips;
	public Text tipst;

	public Text gameCenterTitle;
	public Text gameCenterEnabled;
	public GameObject gcenterEnabled;
	public GameObject gCenterOpen;

	public GameObject colorHelp;
	public Text colorHelpt;

	/// <summary>
	/// The transition times are set before base.Show so that the base popup uses them. The scroll
	/// then resets to the top, where 1 is the upper end.
	/// </summary>
	public override void Show () {
		maxTimeTransition = 2f;
		maxTimeTransitionExit = 1f;
		base.Show();
		Refresh();
		scroll.verticalNormalizedPosition = 1f;
	}

	public void BackToMenu() {
		Interface.instance.GoZones(false);
		Analytics.OptionsButton (Analytics.OptionsButtons.BackToMenu);
	}

	public void Sound() {
		// Flips the stored value and repaints at once, since Refresh is the only place where the
		// toggle visuals are set.
		Options.sound.SetValue(!Options.sound.content, false);
		Refresh();
		WoloAudio.WEvent("click_alternate");
		Analytics.OptionsButton (Analytics.OptionsButtons.Sound);
	}

	public void Music() {
		Options.music.SetValue(!Options.music.content, false);
		Refresh();
		WoloAudio.WEvent("click_alternate");
		Analytics.OptionsButton (Analytics.OptionsButtons.Music);
	}

	public void Gcenter() {
		Options.gCenter.SetValue(!Options.gCenter.content, false);
		Refresh();
		WoloAudio.WEvent("click_alternate");
		Analytics.OptionsButton (Analytics.OptionsButtons.GCenter);
	}

	public void ColorHelp() {
		Options.colorHelp.SetValue(!Options.colorHelp.content, false);
		Refresh();
		WoloAudio.WEvent("click_alternate");
		Analytics.OptionsButton (Analytics.OptionsButtons.ColorHelp);
	}

	public void Tips() {
		Options.hints.SetValue(!Options.hints.content, false);
		Refresh();
		WoloAudio.WEvent("click_alternate");
		Analytics.OptionsButton (Analytics.OptionsButtons.Tips);
	}

	/// <summary>
	/// The code-entry popup opened from this panel is hidden together with it.
	/// </summary>
	public override void Gone () {
		base.Gone();
		gameObject.SetActive(false);
		Code.instance.Hide();
	}

	public void Quit() {
		WoloAudio.WEvent("click_negative");
		Application.Quit();
		Analytics.OptionsButton (Analytics.OptionsButtons.Quit);
	}

	/// <summary>
	/// Order matters: the new language is stored before Localization reloads, and every localized
	/// text refreshes before this panel rebuilds its own strings. Index 1 is logged as Spanish and
	/// any other index as English.
	/// </summary>
	public void Language(int _language) {
		WoloAudio.WEvent("click_alternate");
		Code.instance.Hide();
		Options.language.SetValue(_language, false);
		Localization.Initialize();
		LocalizedText.RefreshAll();
		Refresh();
		Analytics.OptionsButton (_language == 1 ? Analytics.OptionsButtons.LanguageSpanish : Analytics.OptionsButtons.LanguageEnglish);
	}

	/// <summary>
	/// Rebuilds every control from the prefs: an option that is on shows its on-mark and white
	/// text, and one that is off shows text at 70% alpha. Two-state labels pick one of two
	/// interface strings according to the setting.
	/// </summary>
	void Refresh() {
		GOActive(music, Options.music.content);
		musict.color = Options.music.content ? Color.white : new Color(1f, 1f, 1f, 0.7f);
		GOActive(sound, Options.sound.content);
		soundt.color = Options.sound.content ? Color.white : new Color(1f, 1f, 1f, 0.7f);

		GOActive(tips, Options.hints.content);
		tipst.color = Options.hints.content ? Color.white : new Color(1f, 1f, 1f, 0.7f);

		gameCenterEnabled.color = Options.gCenter.content ? Color.white : new Color(1f, 1f, 1f, 0.7f);
		GOActive(back, Interface.instance.zoneScreen);

		gcenterEnabled.SetActive(Options.gCenter.content);

		GOActive(colorHelp, Options.colorHelp.content);
		colorHelpt.color = Options.colorHelp.content ? Color.white : new Color(1f, 1f, 1f, 0.7f);
		colorHelpt.text = Localization.GetText("interface", (Options.colorHelp.content ? 51 : 52));

		string gcenterplatform = "Google Play Games";
		gameCenterTitle.text = gcenterplatform.ToUpper();
		
		string t = Localization.GetText("interface", (Options.gCenter.content ? 49 : 50));
		gameCenterEnabled.text = t.Replace("{0}", gcenterplatform);
		// An id of -1 means there is no cloud id yet, and it shows as "???".
		id.text = "ID: " + (CloudSave.id != -1 ? CloudSave.id.ToString() : "???");
		version.text = "v" + Application.version;
		tipst.text = Localization.GetText("interface", (Options.hints.content ? 47 : 48));
		GOActive(restore, false);

		gCenterOpen.SetActive(Options.gCenter.content);

		// Exactly two language entries are expected; entry i is selected when it equals the stored
		// language.
		for (int i = 0; i < 2; i++) {
			GOActive(languages[i], Options.language.content == i);
			languagest[i].color = Options.language.content == i ? Color.white : new Color(1f, 1f, 1f, 0.7f);
		}
		// Once the page has been visited, or the user has premium, the alternate label replaces
		// the invitation. The text is assigned only when it differs.
		string tb = Localization.GetText("interface", Options.twitterDone.content || Purchases.premium.content ? 34 : 1);
		if(textTwitter.text != tb) {
			textTwitter.text = tb;
		}
		string fb = Localization.GetText("interface", Options.facebookDone.content || Purchases.premium.content ? 33 : 0);
		if(textFacebook.text != fb) {
			textFacebook.text = fb;
		}
	}

	static void GOActive(GameObject _gameObject, bool _active) {
		if (_gameObject.activeSelf != _active) _gameObject.SetActive(_active);
	}

	/// <summary>
	/// Progress from 0 to 1 slides the panel from x 316 to 0. The unclamped lerp with elastic
	/// easing lets it overshoot past 0 before it settles. The scroll stays pinned to the top during
	/// the first 10%.
	/// </summary>
	public override void EnterAnim (float _prog) {
		if(_prog < 0.1f) scroll.verticalNormalizedPosition = 1f;
		float posX = Mathf.LerpUnclamped(316f, 0f, Easing.Elastic4.Out(_prog));
		Vector2 pos = parentRect.anchoredPosition;
		pos.x = posX;

		parentRect.anchoredPosition = pos;
		if(_prog >= 0.1f) deployed = true;
	}

	/// <summary>
	/// Clears deployed at once, then slides the panel back out to x 316 with the same easing.
	/// </summary>
	public override void ExitAnim (float _prog) {
		deployed = false;
		float posX = Mathf.LerpUnclamped(0f, 316f, Easing.Elastic4.Out(_prog));
		Vector2 pos = parentRect.anchoredPosition;
		pos.x = posX;
		parentRect.anchoredPosition = pos;
	}

	/// <summary>
	/// After Hide, ExitAnim(1f) applies the end of the exit slide right away instead of waiting for
	/// the animation.
	/// </summary>
	public void FullHide() {
		Hide(true);
		ExitAnim(1f);
	}

	public override void ClickedVeil () {
		Hide(false);
	}

	/// <summary>
	/// Opens the native page, then waits 2 seconds. If focus was not lost in that time, no app
	/// handled the link and the web page opens instead. The flag is marked done either way, which
	/// switches the button label.
	/// </summary>
	IEnumerator OpenFacebookPage() {
		leftApp = false;
		Application.OpenURL(fbNative);
		yield return new WaitForSeconds(2f);
		if(!leftApp) {
			Application.OpenURL(fbWeb);
		}
		leftApp = false;
		Options.facebookDone.SetValue(true, false);
	}

	IEnumerator OpenTwitterPage() {
		leftApp = false;
		Application.OpenURL(twNative);
		yield return new WaitForSeconds(2f);
		if(!leftApp) {
			Application.OpenURL(twWeb);
		}
		leftApp = false;
		Options.twitterDone.SetValue(true, false);
	}

	public void OpenRatePage() {
		FullHide();
		// The options hierarchy is hidden while the rate screen shows. The callback handed to the
		// rate screen brings the hierarchy back and removes the rate overlay.
		base.transform.parent.gameObject.SetActive(false);
		Interface.instance.rateNova.gameObject.SetActive(true);
		Interface.instance.ifcRate.Show(() => {
			base.transform.parent.gameObject.SetActive(true);
			Interface.instance.rateNova.gameObject.SetActive(false);
		}, ifcRate.RateType.Opciones);
		Analytics.OptionsButton (Analytics.OptionsButtons.RateUs);
		WoloAudio.WEvent("click_positive");
	}

	public void OpenFacebook() {
		StartCoroutine(OpenFacebookPage());
		Analytics.OptionsButton (Analytics.OptionsButtons.Facebook);
		WoloAudio.WEvent("click_positive");
	}
	public void OpenTwitter() {
		StartCoroutine(OpenTwitterPage());
		Analytics.OptionsButton (Analytics.OptionsButtons.Twitter);
		WoloAudio.WEvent("click_positive");
	}

	public void MoreGames() {
		Application.OpenURL(moreWeb);
		Analytics.OptionsButton (Analytics.OptionsButtons.MoreGames);
		WoloAudio.WEvent("click_positive");
	}

	public void Credits() {
		Interface.instance.Credits();
		Analytics.OptionsButton (Analytics.OptionsButtons.Credits);
		WoloAudio.WEvent("click_positive");
	}

	public void Codes() {
		WoloAudio.WEvent("click_positive");
		codes.Show();
		Analytics.OptionsButton (Analytics.OptionsButtons.Code);
	}

	public void Restore() {
		WoloAudio.WEvent("click_positive");
		Purchases.instance.RestorePurchases();
		Analytics.OptionsButton (Analytics.OptionsButtons.Code);
	}

	public void OpenLeaderboards() {
		WoloAudio.WEvent("click_positive");
		Ranking.OpenRanking();
		Analytics.OptionsButton (Analytics.OptionsButtons.Ranking);
	}

	public void OpenAchievements() {
		WoloAudio.WEvent("click_positive");
		Ranking.OpenAchievements();
		Analytics.OptionsButton (Analytics.OptionsButtons.Achievement);
	}

	void OnApplicationFocus(bool status) {
		if(!status) {
			leftApp = true;
		}
	}
}
