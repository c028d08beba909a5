using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dimming veil behind a popup: fades in behind it, or out over the given time. A click on the
/// veil goes to the popup.
/// </summary>
public class Veil : MonoBehaviour {
	public Image image;
	public float alpha = 0.6f;

	PopUp popup;
	bool show;
	float time;
	float maxTime;

	public void SetForPopup(bool _show, PopUp _popup, float _time) {
		popup = _popup;
		show = _show;
		maxTime = _time;
		time = _time;
		gameObject.SetActive(true);
	}

	void Update() {
		time = Mathf.Max(0f, time - Time.deltaTime);
		float t = maxTime > 0f ? 1f - time / maxTime : 1f;
		Color c = image.color;
		c.a = alpha * (show ? t : 1f - t);
		image.color = c;
		if(!show && time <= 0f) gameObject.SetActive(false);
	}

	public void Click() {
		popup.ClickedVeil();
	}
}
