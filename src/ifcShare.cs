/*
 * Slides a small prompt between two points when it is enabled, and plays a separate vanish curve
 * on request. Its buttons share, or open or perform the rating.
 */
using UnityEngine;

public class ifcShare : MonoBehaviour {
	const float maxTime = 1f;

	public enum NovaTypes{Share, Premium, Rate};
	public Transform origin;
	public Transform pointA;
	public Transform pointB;
	public AnimationCurve vanishAnim;

	float time;
	bool vanish;
	public NovaTypes novaType;

	void OnEnable() {
		vanish = false;
		time = maxTime;
		Refresh();
		if(novaType == NovaTypes.Rate) Analytics.SeenNovaRate();
		else if(novaType == NovaTypes.Share) Analytics.SeenShare();
	}

	public void Vanish() {
		vanish = true;
		time = maxTime;
	}

	void Update() {
		if(time > 0) time -= Time.deltaTime;
		Refresh();
	}

	void Refresh() {
		// Time counts down from 1 to at or just below 0, so progress runs from 0 to about 1;
		// elastic easing may overshoot past pointB.
		float t = Easing.Elastic.Out(1f - time/maxTime);
		if(vanish) t = vanishAnim.Evaluate(1f - time/maxTime);
		origin.position = Vector3.LerpUnclamped(pointA.position, pointB.position, t);
	}

	public void Share() {
		WoloAudio.WEvent("click_positive");
		Interface.instance.hshare.Prepare();
		Analytics.PressedShare();
	}

	public void Rate() {
		WoloAudio.WEvent("click_positive");
		// If the rating screen is already up, this rates directly. Otherwise the result popup is
		// hidden and later restored by the callback, and the fifth level (index 4) is logged as a
		// separate type.
		if(Interface.instance.rateMain.activeSelf) {
			Interface.instance.ifcRate.DoRate();
		} else {
			Interface.instance.popupResult.gameObject.SetActive(false);
			Interface.instance.ifcRate.Show(() => {
				Interface.instance.popupResult.gameObject.SetActive(true);
			}, Game2.instance.currentLevel.index == 4 ? ifcRate.RateType.Nova5 : ifcRate.RateType.Nova);
		}
	}
}
