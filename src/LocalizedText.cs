using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Writes a localized text into the Text beside it whenever it is enabled.
/// </summary>
public class LocalizedText : MonoBehaviour {
	public string category = "interface";
	public int id;

	static List<LocalizedText> live = new List<LocalizedText>();

	void OnEnable() {
		live.Add(this);
		Refresh();
	}

	void OnDisable() {
		live.Remove(this);
	}

	public void Refresh() {
		GetComponent<Text>().text = Localization.GetText(category, id);
	}

	public static void RefreshAll() {
		for (int i = 0; i < live.Count; i++) {
			live[i].Refresh();
		}
	}
}
