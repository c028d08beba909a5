/*
 * Pools Wave objects. NewWave reuses the first inactive Wave, or instantiates waveObj when every
 * Wave is busy, and Update advances each active Wave every frame. The list and instance are static
 * and assigned in Awake, so NewWave needs this component to have awoken first.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveGeneric : MonoBehaviour
{
    private static WaveGeneric instance;

    public GameObject waveObj;

    private static List<Wave> waves;

    public void Awake()
    {
        waves = new List<Wave>(200);

        instance = this;
    }

    public void Update()
    {
        for (int i = 0; i < waves.Count; i++)
        {
            if (!waves[i].active) continue;

            waves[i].DoWave(Time.deltaTime);
        }

    }

    public static void NewWave(CubiInstance _cubi)
    {
        bool found = false;
        // The search stops at the first inactive wave. Waves are never removed from the list, so
        // it only grows.
        for (int i = 0; i < waves.Count && !found; i++)
        {
            if (!waves[i].active)
            {
                waves[i].active = true;
                waves[i].LeStart(_cubi);
                found = true;
            }
        }
        if (!found)
        {
            Wave wave = Instantiate(instance.waveObj).GetComponent<Wave>();
            waves.Add(wave);
            wave.LeStart(_cubi);
        }
    }

}
