/*
 * Presents the premium upgrade offer with its price, plus either a rewarded-video choice or a back
 * button. The callback passed to Show runs when the offer is dismissed or after a video attempt.
 * After a purchase it runs through the bought screen instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ifcPremium : MonoBehaviour {
	public static bool videoToll = false;
	public static bool interstitial;

	public Text price;
	public Text title;

	public GameObject video;
	public GameObject back;
	public Transform main;
	public Image rend1;
	public Image rend2;

	System.Action endAction;
	bool parpadeo = true;
	[HideInInspector]
	public bool withBack;

	void Update() {
		// While blinking, alpha is 0.1 in the first half of each second and 0.15 in the second
		// half; a purchase press stops the blink at 0.15.
		bool a = parpadeo && Time.time % 1f < 0.5f;
		rend1.color = new Color(rend1.color.r, rend1.color.g, rend1.color.b, a ? 0.1f : 0.15f);
		rend2.color = new Color(rend2.color.r, rend2.color.g, rend2.color.b, a ? 0.1f : 0.15f);
	}

	/// <summary>
	/// Flips a flag for each non-tutorial level below the index and returns true when their count
	/// is odd: three earlier non-tutorial levels give true, two give false. Indices past the end of
	/// the level list add nothing.
	/// </summary>
	public static bool LevelVideo(int _levelIndex) {
		bool result = true;
		for (int i = 0; i < _levelIndex; i++) {
			if(Level.levels.Count > i && !Level.levels[i].isTutorial) result = !result;
		}
		return (!result);
	}

	public void Show(System.Action _action, bool _withBack = false) {
		videoToll = false;
		parpadeo = true;
		if(Interface.instance.rateNova.activeSelf) Interface.instance.rateNova.SetActive(false);
		endAction = _action;

		string p = string.Empty;
		// Shows the localized store price when the product is listed, and a fallback text
		// otherwise.
		if(Purchases.products != null && Purchases.products.ContainsKey("symmetria.spremium")) {
			p = Localization.GetText("interface", 16).Replace("{0}", Purchases.products["symmetria.spremium"].metadata.localizedPriceString);
		} else p = Localization.GetText("interface", 17);
		price.text = p;

		gameObject.SetActive(true);
		Analytics.UpgradeV(true);
		withBack = _withBack;
		// The video option and the back button are mutually exclusive; with the back button the
		// panel moves to y -2.
		if(video.activeSelf != !(_withBack)) video.SetActive(!_withBack);
		if(back.activeSelf != _withBack) back.SetActive(_withBack);
		main.transform.position = new Vector3(main.transform.position.x, _withBack ? -2f : 0f, main.transform.position.z);
	}

	public void Hide() {
		gameObject.SetActive(false);
		Interface.disableZoneInteraction = false;
	}

	public void HidePurchase() {
		Analytics.UpgradeVBought();
		Hide();
		Interface.instance.bought.Show(endAction);
	}

	public void Purchase() {
		parpadeo = false;
		WoloAudio.WEvent("click_positive");
		Analytics.UpgradeVBuyPress();
		Purchases.instance.TryPurchase("symmetria.spremium");
	}

	public void ViewedVideo() {
		TryAction();
	}

	public void NotViewedVideo() {
		TryAction();
	}

	public void TryAction () {
		Interface.instance.premium.Hide();
		if(endAction != null) endAction();
	}

	public void Back() {
		WoloAudio.WEvent("click_negative");
		TryAction();
	}

	public void SeeVideo() {
		WoloAudio.WEvent("click_positive");
		Analytics.SeeAd();
		Analytics.UpgradeVVideo();
		// Without a ready ad or any network, the press counts as not viewed, and the callback runs
		// at once.
		if(Publi_IronSource.instance.ready && Application.internetReachability != NetworkReachability.NotReachable) {
			Publi_IronSource.instance.ShowRewardedAd();
		}
		else {
			NotViewedVideo();
		}
	}
}
