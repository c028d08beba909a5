/*
 * Fades a logo sprite and its texts in after the splash screen, then loads scene index 1 once a
 * two-second timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class logo : MonoBehaviour
{
    public SpriteRenderer renderer;
    public Text[] texts;
    float time = 2.0f;

    void Update()
    {
        if (Application.isShowingSplashScreen)
        {
            return;
        }

        if (time > 0)
        {
            time -= Time.smoothDeltaTime;

            // Alpha is 0 at time 2, 0.5 at 1.75 and 1 at 1.5, and it keeps rising above 1 after
            // that.
            float alpha = 1.0f - (time - 1.5f) / 0.5f;

            Color color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, alpha);
            renderer.color = color;
            for (int a = 0; a < texts.Length; a++)
            {
                texts[a].color = color;
            }

            if(time <= 0)
            {
                // Runs once, on the frame the timer first reaches zero.
                Application.LoadLevel(1);
            }
        }
    }
}
