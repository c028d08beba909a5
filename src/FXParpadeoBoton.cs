using UnityEngine;

public class FXParpadeoBoton : MonoBehaviour {

    // Update is called once per frame
    void Update()
    {
        // Scale swings between 1 and 1.5 with a period of about 0.98 seconds.
        transform.localScale = Vector3.one * Mathf.Lerp(1, 1.5f, Mathf.Sin(Time.timeSinceLevelLoad * 6.4f) * 0.5f + 0.5f);
    }
}
