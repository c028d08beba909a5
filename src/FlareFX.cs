/*
 * Makes each flare sprite flicker by animating its local Y scale around its starting value. On the
 * first frame Update allocates the per-flare arrays. From then on it counts down each flare's
 * timer every frame, and when a timer expires it picks a new random offset between -0.5 and 0.5
 * and eases toward it over a random 1 to 2 seconds.
 */
using UnityEngine;
using Easing;

public class FlareFX : MonoBehaviour {

    private const float range = -0.5f;

    public SpriteRenderer[] flares;

    private float[] prev;
    private float[] target;
    private float[] orig;
    private float[] time;
    private float[] timeMax;

	void Update ()
    {
        // The arrays are built lazily, so flares must be assigned before the first Update. Every
        // time entry starts at zero, so each flare picks a fresh target on that same frame.
        if(target == null)
        {
            target = new float[flares.Length];
            prev = new float[flares.Length];
            time = new float[flares.Length];
            timeMax = new float[flares.Length];
            orig = new float[flares.Length];
            for (int i = 0; i < flares.Length; i++)
            {
                float start = Random.Range(-range, range);
                target[i] = start;
                orig[i] = flares[i].transform.localScale.y;
            }
        }
        for (int i = 0; i < flares.Length; i++)
        {
            time[i] -= Time.deltaTime;
            if(time[i] <= 0)
            {
                time[i] = Random.Range(1f, 2f);
                timeMax[i] = time[i];
                prev[i] = target[i];
                target[i] = Random.Range(-range, range);
            }

            // Progress, 1 - time/timeMax, runs from 0 to 1 as the timer drains. For example, 0.75s
            // left of 1.5s gives a progress of 0.5 before Quadratic.Out easing.
            float current = Mathf.LerpUnclamped(prev[i], target[i], Quadratic.Out(1 - (time[i] / timeMax[i])));
            flares[i].transform.localScale = new Vector3(flares[i].transform.localScale.x, orig[i] + current, flares[i].transform.localScale.z);
        }
    }
}
