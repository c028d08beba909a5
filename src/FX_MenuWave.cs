/*
 * Repeats a ring pulse every 1/0.78 ≈ 1.28 seconds, growing from scale 0.5 to 2 while its sprite
 * fades out.
 */
using UnityEngine;

public class FX_MenuWave : MonoBehaviour {

	public SpriteRenderer waveSprite;
	float wave;

	// Update is called once per frame
	void Update () {
		wave = (wave + Time.deltaTime * 0.78f) % 1f;
		transform.localScale = Vector3.one * Mathf.Lerp(0.5f, 2f, Easing.Circular.Out(wave/1f));
		waveSprite.color = new Color(1,1,1, 1-Easing.Circular.Out(wave/1f));
	}
}
