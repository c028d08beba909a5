/*
 * Animates a squash-and-stretch loop: local X scale follows an auxiliary curve and Y follows a
 * main curve, both times the X scale captured on the first frame. Whenever time passes the main
 * curve's last key, a new curve pair is picked at random.
 */
using UnityEngine;

public class FXHappyNova : MonoBehaviour {

    public AnimationCurve breathing;
    public AnimationCurve breathingAux;

    public AnimationCurve motivation1;
    public AnimationCurve motivation1Aux;

    AnimationCurve current;
    AnimationCurve currentAux;
    float time;
    float scale;

    // Update is called once per frame
    void Update () {
        if (current == null) {
            current = motivation1;
            currentAux = motivation1Aux;
            scale = transform.localScale.x;
        }


        time += Time.deltaTime;



        if (time >= current.keys[current.length - 1].time) {
            // The overshoot past the last key is carried into the next curve, so no time is lost
            // at the swap.
            time -= current.keys[current.length - 1].time;

            if (current == motivation1) {
                // After motivation1 the chance of switching to breathing is 75%; after breathing
                // it is 60%.
                current = Random.value < 0.75f ? breathing : motivation1;
            } else {
                current = Random.value < 0.60f ? breathing : motivation1;
            }

            currentAux = (current == motivation1) ?  motivation1Aux : breathingAux;
        }


        transform.localScale = scale * new Vector3(currentAux.Evaluate(time), current.Evaluate(time), 1);
	}
}
