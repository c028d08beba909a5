using UnityEngine;

/// <summary>
/// Shares the game: opens a share link with its store page.
/// </summary>
public class HShare : MonoBehaviour {
	public const string shareWeb = "https://twitter.com/intent/tweet?url=";

	public void Prepare() {
		Application.OpenURL(shareWeb + WWW.EscapeURL(ifcOptions.rateWeb));
	}
}
