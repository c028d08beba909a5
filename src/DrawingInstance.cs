using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws one grid (the model or a player's) from a cell prefab and takes the player's taps on it.
/// </summary>
public class DrawingInstance : MonoBehaviour {
	public struct TransformInfo {
		public Vector3 pos;
		public float size;
	}

	public GameObject cell;
	/// <summary>
	/// This grid's place relative to the shared playfield.
	/// </summary>
	public Vector3 reOffset;
	public static Vector3 shakeOffset;
	public List<Cubi> original;
	public List<CubiInstance> instances = new List<CubiInstance>();

	static bool Battle {
		get { return Game2.instance.currentRound != null && Game2.instance.currentRound.gameplay != Drawing.GamePlay.Normal; }
	}

	/// <summary>
	/// The player's grid in one-player games, the model between both players' grids in a battle.
	/// </summary>
	public static Rect GetPlayfield() {
		return Battle ? new Rect(-3.5f, -2f, 7f, 4f) : new Rect(-3.5f, -6.5f, 7f, 6f);
	}

	public Rect GetOwnPlayfield() {
		Rect r = GetPlayfield();
		r.position += (Vector2)reOffset;
		return r;
	}

	public float GetPropSize() {
		Drawing d = Game2.instance.currentDrawing;
		Rect r = GetPlayfield();
		return d == null ? 1f : Mathf.Min(r.width / d.width, r.height / d.height, 1.4f);
	}

	/// <summary>
	/// Cell (0, 0) is the top left; shakeOffset is not included.
	/// </summary>
	public TransformInfo GetPosition(int _x, int _y) {
		Drawing d = Game2.instance.currentDrawing;
		float s = GetPropSize();
		Vector2 c = GetOwnPlayfield().center;
		return new TransformInfo {
			pos = new Vector3(c.x + (_x - (d.width - 1) * 0.5f) * s, c.y + ((d.height - 1) * 0.5f - _y) * s, transform.position.z),
			size = s
		};
	}

	public void Show(List<Cubi> _cells, Vector3 _offset) {
		original = _cells;
		reOffset = _offset;
		RefreshCubiInstances(true);
	}

	public void Clear() {
		original = null;
		RefreshCubiInstances(true);
	}

	/// <summary>
	/// Redraws every cell; _rebuild makes the cells anew for original.
	/// </summary>
	public void RefreshCubiInstances(bool _rebuild) {
		if(_rebuild) {
			foreach (CubiInstance c in instances) {
				c.gameObject.SetActive(false);
				Destroy(c.gameObject);
			}
			instances.Clear();
			for (int i = 0; original != null && i < original.Count; i++) {
				GameObject go = Instantiate(cell);
				go.name = "cell_" + original[i].x + "_" + original[i].y;
				go.transform.SetParent(transform, false);
				go.SetActive(true);
				CubiInstance ci = go.GetComponent<CubiInstance>();
				ci.original = original[i];
				ci.drawing = this;
				ci.index = i;
				instances.Add(ci);
			}
		}
		foreach (CubiInstance c in instances) c.Refresh();
	}

	void Update() {
		if(original == null || this == Game2.instance.model_quad || !Input.GetMouseButtonDown(0) || Game2.blockInteractionForce
			|| !Game2.timerunning || Game2.instance.pause) return;
		Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		float h = GetPropSize() * 0.5f;
		foreach (CubiInstance c in instances) {
			Vector3 d = p - c.Position().pos;
			if(Mathf.Abs(d.x) <= h && Mathf.Abs(d.y) <= h) {
				Game2.instance.Tap(this, c);
				return;
			}
		}
	}
}
