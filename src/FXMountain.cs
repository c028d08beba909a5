/*
 * Scales a row of mountain transforms to the music's frequency spectrum. Start records each
 * mountain's Z scale and the first mountain's Z:X ratio, and finds the sound entry named "música".
 * On each frame where that entry has an instance and Options.music.content is true, DownSample
 * copies spectrum bins into per-mountain and per-bell levels and tracks their running maxima.
 * SetMountains then turns those levels into held, smoothed Z scales. Otherwise the mountains ease
 * back to their starting size.
 */
using UnityEngine;

public class FXMountain : MonoBehaviour {

    public Transform[] mountains;
    float aspect;
    float[] mountain_scale;
    /// <summary>
    /// Spectrum bin indices read as bell peaks. SetMountains uses them in order, one for each true
    /// entry of hasCampanitas, and both arrays have nine.
    /// </summary>
    readonly int[] campanitas = new int[] { 30, 27, 20, 25, 22, 17, 20, 18, 13 };
    readonly bool[] hasCampanitas = new bool[] { false, true, true, true, false, true, true, true, false, true, true, true, false };
    MelvovexAudio.MelvovexAudioSoundEntry soundEntry;
    float[] spectrum;
    float[] values;
    float[] valuesMax;
    float[] valuesCurrent;

    float[] campanita_values;
    float[] campanita_valuesMax;
    float[] campanita_valuesCurrent;

    float[] valuesTarget;
    float[] campanita_valuesTarget;

    /// <summary>
    /// A normalised level of 0 to 1 maps to this Z range. Higher levels go past max because the
    /// lerp is unclamped.
    /// </summary>
    const float max = 352.4309f;
    const float min = 209.6195f;

    void Start()
    {
        aspect = mountains[0].localScale.z / mountains[0].localScale.x;

        mountain_scale = new float[mountains.Length];

        for (int i = 0; i < mountains.Length; i++)
        {
            mountain_scale[i] = mountains[i].localScale.z;
        }                       

        for (int i = 0; i < MelvovexAudio.instance.sounds.Count; i++)
        {
            // If several entries match, the last one found is kept.
            if (MelvovexAudio.instance.sounds[i].template.namet == "música")
            {
                soundEntry = MelvovexAudio.instance.sounds[i];
            }
        }        
        spectrum = new float[256];
        values = new float[mountains.Length];

        valuesCurrent = new float[mountains.Length];
        valuesTarget = new float[mountains.Length];
        valuesMax = new float[mountains.Length];

        campanita_values = new float[campanitas.Length];
        campanita_valuesMax = new float[campanitas.Length];
        campanita_valuesCurrent = new float[campanitas.Length];
        campanita_valuesTarget = new float[campanitas.Length];
    }

    void Update()
    {
        if (soundEntry.instances.Count != 0 && Options.music.content)
        {            
            soundEntry.instances[0].source.GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);

            DownSample();
            SetMountains();
        }
        else {
            for (int i = 0; i < mountains.Length; i++)
            {
                // X is rebuilt from Z using the first mountain's ratio, so every mountain returns
                // to that proportion.
                mountains[i].localScale = Vector3.Lerp(mountains[i].localScale, new Vector3(mountain_scale[i] / aspect, mountains[i].localScale.y, mountain_scale[i]), Time.deltaTime * 5);
            }
        }
    }

    void SetMountains() {

        int c = 0;

        for (int i = 0; i < mountains.Length; i++ ) {
            
            // Peak hold: the level is normalised against the highest value seen so far for this
            // bin, then drops by 0.25 per second. A full peak of 1 therefore drains in four
            // seconds.
            valuesTarget[i] = Mathf.Max(valuesTarget[i], Mathf.InverseLerp(0, valuesMax[i], values[i]));
            valuesTarget[i] -= Time.deltaTime * 0.25f;

            float value = valuesTarget[i];
            

            if (hasCampanitas[i]) {

                campanita_valuesTarget[c] = Mathf.Max(campanita_valuesTarget[c], Mathf.InverseLerp(0, campanita_valuesMax[c], campanita_values[c]));
                campanita_valuesTarget[c] -= Time.deltaTime * 0.25f;

                // A bell can push its mountain to 1.5 times the bell's level. A bell level of 0.8
                // gives 1.2, so Z = 209.6195 + 1.2 × 142.8114 ≈ 380.99.
                value = Mathf.Max(campanita_valuesTarget[c] * 1.5f, valuesTarget[i]);

                c++;
            }

            // Eases toward the held level at five times the frame time, which smooths out
            // frame-to-frame jitter.
            valuesCurrent[i] = Mathf.Lerp(valuesCurrent[i], value, Time.deltaTime * 5);

            float newZ = Mathf.LerpUnclamped(min, max, valuesCurrent[i]);
            float newX = newZ / aspect;

            mountains[i].localScale = new Vector3(newX, mountains[i].localScale.y, newZ);
        }

    }

	void DownSample()
    {
        for (int i = 0; i < values.Length; i++)
        {
            // Mountain i reads bin i directly, so only the lowest bins drive the plain levels.
            float peak = spectrum[i];

            if (peak > valuesMax[i])
                valuesMax[i] = peak;

            values[i] = peak;
        }

        for (int i = 0; i < campanitas.Length; i++)
        {
            // Bins at or below 0.012 count as silence, so quiet noise never sets off a bell.
            float peak = spectrum[campanitas[i]] > 0.012f ? spectrum[campanitas[i]] : 0;

            if (peak > campanita_valuesMax[i])
                campanita_valuesMax[i] = peak;

            campanita_values[i] = peak;
        }
    }
}
