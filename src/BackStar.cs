/*
 * Fades an Image's alpha between 0.1 and 1 along a sine of time, starting at a random phase.
 */
using UnityEngine;

public class BackStar : MonoBehaviour {
	private float pos;

	private void Start () {

		pos = Random.Range(0f, 2 * Mathf.PI);

	}

	private void Update () {

		pos = (pos + Time.deltaTime) % (2 * Mathf.PI);
		this.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, Mathf.Lerp(0.1f, 1f, (Mathf.Sin(pos) + 1f) * 0.5f));

	}
}
