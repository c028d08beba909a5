using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown before a level from the second on, the game paused: the level's name and best record.
/// </summary>
public class PopupPreLevel : PopUp {
	public Text title;
	public Text subtitle;
	public Text record;

	public override void Show() {
		base.Show();
		Level l = Game2.instance.currentLevel;
		Record r = Profile.currentProfile.records[l.index];
		title.text = IfcZone.ConstellationName(Zone.ZoneIndexForLevel(l.index));
		subtitle.text = Localization.GetText(1) + " " + (l.index + 1);
		record.text = r.stars > 0 ? r.mainValue : "-";
	}

	/// <summary>
	/// Without premium, a video-toll level first shows the premium offer, which starts the level
	/// however it closes.
	/// </summary>
	public void Play() {
		if(!showing) return;
		WoloAudio.WEvent("click_positive");
		Hide();
		Level l = Game2.instance.currentLevel;
		System.Action start = () => {
			Record r = Profile.currentProfile.records[l.index];
			r.tries++;
			Analytics.StartGame(r);
			Game2.instance.Resume();
		};
		if(!Purchases.premium.content && ifcPremium.LevelVideo(l.index)) Interface.instance.premium.Show(start);
		else start();
	}

	public void Back() {
		if(!showing) return;
		Hide();
		ifcIngame.instance.Fermer();
	}
}
