/*
 * Sweeps laser emitter sprites and the beam sprites between them across a drawing's grid. When the
 * current round changes, SetupRound builds two parallel tracks along opposite grid edges, pushes
 * them outward and lengthens them by fractions of the prop size, and turns the emitters to face
 * each other. Each frame, Update moves the emitter pairs along those tracks by the drawing's
 * laserProg. It also centres and stretches a beam between each pair. When no laser is active, it
 * moves everything to a fixed parking point.
 */
using UnityEngine;

public class LaserFX : MonoBehaviour
{
    public DrawingInstance laserDrawing;

    public Transform[] lasers;
    public Transform[] beams;

    /// <summary>
    /// s1→e1 and s2→e2 are the two tracks the emitter pairs travel; SetupRound writes them and
    /// Update reads them.
    /// </summary>
    Vector3 s1, e1, s2, e2;

    /// <summary>
    /// Compared by reference with the current round each frame, so SetupRound runs once per round
    /// change.
    /// </summary>
    Round lastRound;

    public void SetupRound()
    {
        for (int i = 0; i < lasers.Length; i++)
        {
            lasers[i].position = new Vector3(-20, -20, 0);
        }
        for (int i = 0; i < beams.Length; i++)
        {
            beams[i].position = new Vector3(-20, -20, 0);
        }

        Vector3 tl = laserDrawing.GetPosition(0, 0).pos;
        Vector3 tr = laserDrawing.GetPosition(Game2.instance.currentDrawing.width - 1, 0).pos;
        Vector3 bl = laserDrawing.GetPosition(0, Game2.instance.currentDrawing.height - 1).pos;
        Vector3 br = laserDrawing.GetPosition(Game2.instance.currentDrawing.width - 1, Game2.instance.currentDrawing.height - 1).pos;

        // A horizontal pattern runs the tracks down the left and right columns, so the beam
        // between them lies horizontally; otherwise the tracks follow the top and bottom rows.
        if (Game2.instance.currentRound.pattern.horizontal)
        {
            this.s1 = tl;
            this.e1 = bl;
            this.s2 = tr;
            this.e2 = br;
        }
        else
        {
            this.s1 = tl;
            this.e1 = tr;
            this.s2 = bl;
            this.e2 = br;
        }

        Vector3 dirMain = (e1 - s1).normalized;
        Vector3 dirSec = (s2 - s1).normalized;
        float dirSize = laserDrawing.GetPropSize();
        // With a prop size of 1, each track moves 0.42 outward sideways and reaches 0.6 past its
        // end cells.
        float offSec = dirSize * 0.42f;
        float offM = dirSize * 0.6f;

        s1 += dirMain * -offM + dirSec * -offSec;
        e1 += dirMain * offM + dirSec * -offSec;
        s2 += dirMain * -offM + dirSec * offSec;
        e2 += dirMain * offM + dirSec * offSec;

        // Emitters on track 1 face track 2 and the reverse; indices 2 and 3 mirror 0 and 1 for the
        // double laser.
        lasers[0].up = dirSec;
        lasers[1].up = -dirSec;
        lasers[2].up = dirSec;
        lasers[3].up = -dirSec;

        beams[0].up = dirSec;
        beams[1].up = dirSec;
    }

	// Update is called once per frame
	void Update ()
    {
        // While original is null, lastRound is left unchanged, so setup retries on the next frame.
        if (lastRound != Game2.instance.currentRound && laserDrawing.original != null)
        {
            SetupRound();
            lastRound = Game2.instance.currentRound;
        }

        if (Game2.instance.inGame && Game2.instance.currentDrawing != null && Game2.instance.currentRound.laser != Drawing.LaserType.None)
        {

            // laserProg 0 puts an emitter at its track start and 1 at its end.
            lasers[0].position = Vector3.Lerp(s1, e1, Game2.instance.currentDrawing.laserProg) - laserDrawing.reOffset;
            lasers[1].position = Vector3.Lerp(s2, e2, Game2.instance.currentDrawing.laserProg) - laserDrawing.reOffset;

            Vector3 delta = lasers[1].position - lasers[0].position;
            Vector3 center = lasers[0].position + delta * 0.5f;

            beams[0].position = center;
            // Emitters 4 units apart give the beam a scale of (1, 4, 1).
            beams[0].localScale = new Vector3(1, delta.magnitude, 1);

            if (Game2.instance.currentRound.laser == Drawing.LaserType.Double)
            {
                // Using 1 - laserProg sends this pair the opposite way: at 0.25 the first pair is
                // a quarter along and this pair three quarters.
                lasers[2].position = Vector3.Lerp(s1, e1, 1.0f - Game2.instance.currentDrawing.laserProg) - laserDrawing.reOffset;
                lasers[3].position = Vector3.Lerp(s2, e2, 1.0f - Game2.instance.currentDrawing.laserProg) - laserDrawing.reOffset;

                delta = lasers[3].position - lasers[2].position;
                center = lasers[2].position + delta * 0.5f;

                beams[1].position = center;
                beams[1].localScale = new Vector3(1, delta.magnitude, 1);
            }
        }
        else
        {
            for (int i = 0; i < lasers.Length; i++)
            {
                lasers[i].position = new Vector3(-20, -20, 0);
            }
            for (int i = 0; i < beams.Length; i++)
            {
                beams[i].position = new Vector3(-20, -20, 0);
            }
        }
    }
}
