using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One drawn cell: its colour from the round's palette, and with colour help its colour's number.
/// </summary>
public class CubiInstance : MonoBehaviour {
	public Cubi original;
	public DrawingInstance drawing;
	public int index;
	public Text label;
	public Sprite skullSprite;
	SpriteRenderer rend;

	/// <summary>
	/// The model shows only its revealed cells.
	/// </summary>
	int State() {
		Game2 g = Game2.instance;
		return drawing == g.model_quad && g.currentDrawing != null && index >= g.currentDrawing.revealed ? 0 : original.rstate;
	}

	/// <summary>
	/// pallete1 in one-player games; in a battle palleteMP, whose 6 to 10 are player 2's colours.
	/// </summary>
	public Color GetColor() {
		int s = State();
		if(original.skull) return Color.black;
		if(Game2.instance.currentRound.gameplay == Drawing.GamePlay.Normal) return ifcIngame.instance.pallete1[s];
		return ifcIngame.instance.palleteMP[s > 0 && drawing == Game2.instance.reflex_quad[1] ? s + 5 : s];
	}

	public DrawingInstance.TransformInfo Position() {
		return drawing.GetPosition(original.x, original.y);
	}

	public void DoWave() {
		WaveGeneric.NewWave(this);
	}

	public void Refresh() {
		if(rend == null) rend = GetComponent<SpriteRenderer>();
		DrawingInstance.TransformInfo t = Position();
		transform.position = t.pos + DrawingInstance.shakeOffset;
		transform.localScale = Vector3.one * t.size * 0.9f;
		rend.color = GetColor();
		if(original.skull && skullSprite != null) rend.sprite = skullSprite;
		if(label != null) {
			int s = State();
			label.text = Options.colorHelp.content && s > 0 ? s.ToString() : "";
		}
	}

	void Update() {
		Refresh();
	}
}
