using UnityEngine;

/// <summary>
/// Thanks-for-buying panel; its button hides it and runs the action it was shown with.
/// </summary>
public class ifcBought : MonoBehaviour {
	System.Action endAction;

	public void Show(System.Action _action) {
		endAction = _action;
		gameObject.SetActive(true);
	}

	public void Continue() {
		WoloAudio.WEvent("click_positive");
		gameObject.SetActive(false);
		if(endAction != null) endAction();
	}
}
