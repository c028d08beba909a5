/*
 * Slides the in-game pause panel in and out and fills it for the current level: zone name and
 * colours, level number, and the hint and color-help toggles. Show and Hide only set the direction
 * and restart a one-second timer. Update drives the motion and deactivates the panel once a hide
 * finishes; button1 and button2 swap with each state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ifcPause : MonoBehaviour {
	public GameObject button1;
	public GameObject button2;
	public Text title;
	public Text subtitle;
	public Text backText;
	public Button button;
	public GameObject hint;
	public GameObject hintToggle;
	public Text hintText;
	public GameObject colorh;
	public GameObject colorhToggle;
	public Text colorhText;
	public Color[] pressedColors;

	/// <summary>
	/// Anchored y values of the hidden and shown positions.
	/// </summary>
	const float hidePos = 367f;
	const float showPos = -294f;
	const float maxAnimation = 1f;

	bool activated;
	float animationt;
	RectTransform rt;

	void Refresh() {
		// A negative level index takes the other branch, with a generic title and back label and
		// no subtitle; the zone colours apply in both cases.
		int index = Zone.ZoneIndexForLevel(Game2.instance.currentLevel.index);
		if(Game2.instance.currentLevel.index >= 0) {
			title.text = IfcZone.ConstellationName(index);
			backText.text = Localization.GetText("interface", 37);
			subtitle.text = Localization.GetText(1) + " " + (Game2.instance.currentLevel.index + 1).ToString();
		} else {
			title.text = Localization.GetText(2);
			backText.text = Localization.GetText("interface", 40);
		}
		if(subtitle.gameObject.activeSelf != (Game2.instance.currentLevel.index >= 0)) subtitle.gameObject.SetActive((Game2.instance.currentLevel.index >= 0));

		title.color = Interface.instance.contColors[index];
		ColorBlock block = button.colors;
		block.normalColor = Interface.instance.contColors[index];
		block.highlightedColor = Interface.instance.contColors[index];
		block.pressedColor = pressedColors[index];
		button.colors = block;

		// The hint toggle appears from the third level (index 2) on, and the color-help toggle
		// only for rounds with more than one color.
		bool showHints = Game2.instance.currentLevel.index >= 2;
		if(hint.activeSelf != showHints) hint.SetActive(showHints);
		if(hintToggle.activeSelf != Options.hints.content) hintToggle.SetActive(Options.hints.content);
		hintText.color = Options.hints.content ? Color.white : new Color(1f, 1f, 1f, 0.7f);

		bool showColorh = Game2.instance.currentRound.colors > 1;
		if(colorh.activeSelf != showColorh) colorh.SetActive(showColorh);
		if(colorhToggle.activeSelf != Options.colorHelp.content) colorhToggle.SetActive(Options.colorHelp.content);
		colorhText.color = Options.colorHelp.content ? Color.white : new Color(1f, 1f, 1f, 0.7f);
	}

	public void SetToggle() {
		Options.hints.SetValue(!Options.hints.content, false);
		hintToggle.SetActive(Options.hints.content);
		WoloAudio.WEvent("click_alternate");
		hintText.color = Options.hints.content ? Color.white : new Color(1f, 1f, 1f, 0.7f);
	}

	/// <summary>
	/// Besides flipping the pref, this refreshes the model grid and the first reflected grid so the
	/// color-help change shows while the game is paused.
	/// </summary>
	public void SetColorh() {
		Options.colorHelp.SetValue(!Options.colorHelp.content, false);
		colorhToggle.SetActive(Options.colorHelp.content);
		WoloAudio.WEvent("click_alternate");
		colorhText.color = Options.colorHelp.content ? Color.white : new Color(1f, 1f, 1f, 0.7f);
		Game2.instance.model_quad.RefreshCubiInstances(false);
		Game2.instance.reflex_quad[0].RefreshCubiInstances(false);

	}

	public void Show() {
		// rt is cached on the first Show, so the animation needs Show to have run first.
		if(rt == null) rt = GetComponent<RectTransform>();
		activated = true;
		animationt = maxAnimation;
		gameObject.SetActive(true);
		Refresh();
		button1.gameObject.SetActive(false);
		button2.gameObject.SetActive(true);
	}

	public void Hide() {
		activated = false;
		animationt = maxAnimation;
		button1.gameObject.SetActive(true);
		button2.gameObject.SetActive(false);
	}

	/// <summary>
	/// Setting the timer to zero skips the slide, and the panel is deactivated at once.
	/// </summary>
	public void HideInstant() {
		activated = false;
		animationt = 0f;
		gameObject.SetActive(false);
		LeUpdate(0f);
		button1.gameObject.SetActive(true);
		button2.gameObject.SetActive(false);
	}

	void Update () {
		LeUpdate(Time.deltaTime);
	}

	void LeUpdate (float _delta) {
		if(animationt > 0f) {
			animationt -= Time.deltaTime;
			// Progress runs from 0 to 1 as the timer falls; with 0.25 s left it is 0.75. The lerp
			// goes from hidePos to showPos when showing and the reverse when hiding, overshooting
			// through the elastic curve.
			float prog = Mathf.Clamp01(1f - animationt/maxAnimation);
			float a = Easing.Elastic5.Out((prog));
			rt.anchoredPosition = new Vector2(0f, Mathf.LerpUnclamped(activated ? hidePos : showPos, activated ? showPos : hidePos, a));
			if(!activated && animationt <= 0f) gameObject.SetActive(false);
		}
	}
}
