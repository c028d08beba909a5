/*
 * Plays one expanding, fading ring effect at a CubiInstance's position. LeStart copies the cube's
 * colour and X scale, moves to the cube and restarts the ring. DoWave then advances the ring by a
 * time delta, scaling twave from 1 to 2 while alpha falls from 1 to 0 over half a second. When
 * time runs out it hides the ring, clears active and moves the object to (20, -22, 0).
 */
using UnityEngine;
using Easing;

public class Wave : MonoBehaviour
{
    private const float timeWave = 0.5f;

    [HideInInspector]
    public bool active;
    [HideInInspector]
    public CubiInstance cubi;

    public Transform twave;

    private float wave;
    private float scale = 2;
    private Color col = Color.white;

    public void LeStart(CubiInstance _cubi)
    {
        active = true;
        cubi = _cubi;

        col = _cubi.GetColor();

        scale = _cubi.transform.localScale.x;

        DrawingInstance.TransformInfo pos = cubi.Position();
        transform.position = pos.pos;
        transform.localScale = Vector3.one * scale;

        DoWave(0, true);
    }

    public void DoWave(float _delta, bool reset = false)
    {
        Color lightCol = col;

        // A reset, or a wave that has already finished, restarts the timer at 0.5s and shows the
        // ring again at full colour.
        if(wave <= 0 || reset)
        {
            twave.localScale = Vector3.one;
            twave.gameObject.SetActive(true);
            twave.GetComponent<SpriteRenderer>().color = lightCol;
            wave = timeWave;
        }

        wave -= _delta;

        // For example, 0.25s left of 0.5s gives 1 - Cubic.In(0.5).
        float current = 1 - Cubic.In(wave / timeWave);

        twave.localScale = Vector3.one * Mathf.Lerp(1, 2, current);

        lightCol.a = Mathf.Lerp(1, 0, current);
        twave.GetComponent<SpriteRenderer>().color = lightCol;

        if(wave <= 0)
        {
            twave.gameObject.SetActive(false);
            active = false;

            transform.position = new Vector3(20, -22, 0);
        }
        
    }
}
