/*
 * Shows the whole seconds left on one bomb, rounded up, ticks when that number drops by exactly
 * one, and picks a sprite: the first at 4 or more, the second at 2 or 3, the third below that.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	public Sprite[] sprites;
	public int index = -1;
	int lastSecond= -1;

	void Update () {
		int s = Mathf.CeilToInt(Game2.instance.currentDrawing.bombTime[index]);
		var txt = transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>();
		if (s.ToString() != txt.text) {
			transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = s.ToString();
			if (lastSecond == s + 1) {
				WoloAudio.WEvent ("bomb_tick");
			}
			lastSecond = s;
		}
		if (s >= 4) {
			this.GetComponent<SpriteRenderer>().sprite = sprites[0];
		} else if (s >= 2) {
			this.GetComponent<SpriteRenderer>().sprite = sprites[1];
		} else {
			this.GetComponent<SpriteRenderer>().sprite = sprites[2];
		}
	}
}
