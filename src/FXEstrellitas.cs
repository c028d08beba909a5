using UnityEngine;

/// <summary>
/// The background stars, moved a little with the zone map's scroll.
/// </summary>
public class FXEstrellitas : MonoBehaviour {
	public static FXEstrellitas instance;
	public float factor = 0.2f;

	void Awake() {
		instance = this;
	}

	public void Move(float _delta) {
		transform.position += new Vector3(0f, _delta * factor, 0f);
	}
}
