/*
 * Shows a blinking marker child, sized by scale and tinted col, tied to the round that was current
 * at Start; a change of round destroys it. DoWave runs a one-second countdown in which the child
 * is visible only below 0.25 s left or between 0.5 s and 0.75 s left.
 */
using UnityEngine;

public class FullTip : MonoBehaviour {

    public float scale = 2f;
    public Color col = Color.white;
    const float maxTime = 1f;
    Round thisRound;
    float wave;

    private bool done;


    // Use this for initialization
    void Start () {

        transform.localScale = Vector3.one * scale;
        DoWave(true);

        // Captured after the first DoWave, so Update compares against the round current at spawn.
        thisRound = Game2.instance.currentRound;
    }

    // Update is called once per frame
    void Update () {

        if (thisRound != Game2.instance.currentRound) {
            Destroy(gameObject);
        }

        DoWave();
    }

    public void DoWave(bool reset = false)
    {
        Transform t = transform.GetChild(0);
        Color c = col;

        if (wave <= 0 || reset)
        {
            if (!done) {
                t.localScale = Vector3.one;
                t.gameObject.SetActive(true);
                t.GetComponent<SpriteRenderer>().color = c;
                wave = maxTime;
            }
        }

        wave = wave - Time.deltaTime;

        bool up = wave < 0.25f || (wave > 0.5f && wave < 0.75f);
        
        if (t.gameObject.activeSelf != up) {
            t.gameObject.SetActive( up);
        }

        // When the countdown ends, the tip is destroyed unless ExitLoseAnim or ExitWinAnim holds
        // lockCross. In that case done blocks any restart, and the child stays visible because the
        // countdown, now negative, keeps up true.
        if (wave <= 0 && !ExitLoseAnim.lockCross && !ExitWinAnim.lockCross)
        {
            t.gameObject.SetActive(false);
            Destroy(gameObject);
        }
        else if (wave <= 0) {

            if (ExitLoseAnim.lockCross || ExitWinAnim.lockCross)
            {
                done = true;
                t.gameObject.SetActive(true);
            }
        }


    }
}
