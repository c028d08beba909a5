using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows beside a locked zone how many gold stars it still needs.
/// </summary>
public class ifcStarsLeft : MonoBehaviour {
	public Text text;

	public void Setup(int _zoneIndex, Vector3 _position, bool _invert) {
		gameObject.SetActive(true);
		transform.position = _position;
		text.text = Zone.StarsLeft(_zoneIndex).ToString();
		Vector3 p = text.transform.localPosition;
		text.transform.localPosition = new Vector3((_invert ? -1f : 1f) * Mathf.Abs(p.x), p.y, p.z);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}
