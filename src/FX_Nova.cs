using UnityEngine;

public class FX_Nova : MonoBehaviour {

	public Transform patitas;

	// Update is called once per frame
	void Update () {
		// Spins at 20 degrees per second, clockwise about Z.
		patitas.Rotate(Vector3.forward * Time.deltaTime * -20f);
	}
}
