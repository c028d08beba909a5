/*
 * Fades the first child's sprite alpha by one unit per second and destroys this object once alpha
 * drops below zero.
 */
using UnityEngine;

public class FXRayo : MonoBehaviour {

    // Update is called once per frame
    void Update () {
        Color c = transform.GetChild(0).GetComponent<SpriteRenderer>().color;
        c.a = c.a - Time.deltaTime;

        if (c.a < 0) {
            Destroy(gameObject);
        }
        else
        {
            transform.GetChild(0).GetComponent<SpriteRenderer>().color = c;
        }
	}
}
