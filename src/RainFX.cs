/*
 * Sways the object's yaw: every 3 to 10 seconds it picks a target between -15 and 15 degrees and
 * eases toward it.
 */
using UnityEngine;

public class RainFX : MonoBehaviour {

    float time;
    float force;


    // Update is called once per frame
    void Update () {

        time -= Time.deltaTime;

        if (time <= 0) {
            force = Random.Range(-15f, 15f);
            time = Random.Range(3f, 10f);
        }


        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0, force, 0), Time.deltaTime);
	}
}
