/*
 * Handles the main menu's three mode buttons. Each opens its mode only when neither a zone screen
 * nor the survival1 panel is already up, and logs the press. Refresh runs on Start and on every
 * enable; it makes all three buttons interactable and hides every lock icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ifcMainMenu : MonoBehaviour {
	public Button campaign;
	public Button survival;
	public Button battle;
	public Button multiplayer;
	public Button facebook;
	public GameObject[] blockIcon;

	public void Start () {
		Refresh ();
	}

	public void OnEnable() {
		Refresh();
	}

	public void Campaign() {
		if(!Interface.instance.zoneScreen && !Interface.instance.survival1.active) {
			Analytics.MenuButton(Analytics.MenuButtons.Campana);
			Interface.instance.GoZones(true);
		}
	}

	public void Survival() {
		if(!Interface.instance.zoneScreen && !Interface.instance.survival1.active) {
			Analytics.MenuButton(Analytics.MenuButtons.Endless);
			Interface.instance.Survival();
		}
	}

	public void Battle() {
		if(!Interface.instance.zoneScreen && !Interface.instance.survival1.active) {
			Analytics.MenuButton(Analytics.MenuButtons.Battle);
			Interface.instance.Multiplayer();
		}
	}

	public void Refresh() {
		campaign.interactable = true;
		// Each lock icon mirrors its button's interactable flag, so the flag has to be set first.
		blockIcon[0].SetActive(!campaign.interactable);
		survival.interactable = true;
		blockIcon[1].SetActive(!survival.interactable);
		battle.interactable = true;
		blockIcon[2].SetActive(!battle.interactable);
	}
}
