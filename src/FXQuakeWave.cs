/*
 * Draws a rectangular frame of four line sprites around the play area. While play is running and
 * unpaused and the current drawing's onInterQuake is positive, the frame grows from scale 1 to
 * 1.15 and fades out in proportion to onInterQuake over onInterQuakeMax. Awake publishes the
 * component as the static instance, and Setup lays the frame out again. When the effect is not
 * active, the object is parked at (-20, -20).
 */
using UnityEngine;

public class FXQuakeWave : MonoBehaviour {

    public static FXQuakeWave instance;
    public GameObject line;
    GameObject[] lines;
    public Color color;

    const float lineWidth = 0.05f;

    bool constructed;
    Round lastRound;

    public void Awake() {
        instance = this;
    }

    // Use this for initialization
    public void Setup() {

        Make();

        // Undoes the parking move made by Update, so the frame appears at the origin again.
        transform.position = Vector3.zero;     
    }

    void Make()
    {
        transform.localScale = Vector3.one;

        // The sprites are created once and reused; later calls only reposition and recolour them.
        if (lines == null)
        {
            lines = new GameObject[4];
            lines[0] = Instantiate(line, Vector3.zero, Quaternion.identity);
            lines[0].transform.SetParent(transform);
            lines[1] = Instantiate(line, Vector3.zero, Quaternion.identity);
            lines[1].transform.SetParent(transform);
            lines[2] = Instantiate(line, Vector3.zero, Quaternion.identity);
            lines[2].transform.SetParent(transform);
            lines[3] = Instantiate(line, Vector3.zero, Quaternion.identity);
            lines[3].transform.SetParent(transform);
        }

        Rect playfield = DrawingInstance.GetPlayfield();

        // Frame width and height are the round's tile counts times the model quad's size.
        float xWidth = Game2.instance.currentRound.tWidth * Game2.instance.model_quad.GetPropSize();
        float yWidth = Game2.instance.currentRound.tHeight * Game2.instance.model_quad.GetPropSize();

        Vector3 linePosition = new Vector3(xWidth / 2, playfield.center.y, 0);
        // The first two sprites are the right and left edges at ±xWidth/2, centred vertically on
        // the playfield.
        lines[0].transform.localPosition = linePosition;
        lines[0].GetComponent<SpriteRenderer>().color = color;
        lines[0].transform.localScale = new Vector3(lineWidth, yWidth - lineWidth, 0);

        linePosition = new Vector3(-1 * xWidth / 2, playfield.center.y, 0);
        lines[1].transform.localPosition = linePosition;
        lines[1].GetComponent<SpriteRenderer>().color = color;
        lines[1].transform.localScale = new Vector3(lineWidth, yWidth - lineWidth, 0);

        linePosition = new Vector3(playfield.center.x, yWidth / 2 + playfield.center.y, 0);
        lines[2].transform.localPosition = linePosition;
        lines[2].GetComponent<SpriteRenderer>().color = color;
        // Horizontal edges are one lineWidth longer than the frame so they cover the corners,
        // while vertical edges are one lineWidth shorter to fit between them.
        lines[2].transform.localScale = new Vector3(xWidth + lineWidth, lineWidth, 0);

        linePosition = new Vector3(playfield.center.x, -1 * yWidth / 2 + playfield.center.y, 0);
        lines[3].transform.localPosition = linePosition;
        lines[3].GetComponent<SpriteRenderer>().color = color;
        lines[3].transform.localScale = new Vector3(xWidth + lineWidth, lineWidth, 0);

        constructed = true;
    }


    // Update is called once per frame
    void Update () {
        if (Game2.instance.inGame && !Game2.instance.pause && Game2.timerunning && Game2.instance.currentDrawing != null && Game2.instance.currentDrawing.onInterQuake > 0) {

            if (!constructed || Game2.instance.currentRound != lastRound) {
                Setup();
            }

            float t = 0;
            
            if (Game2.instance.currentDrawing.onInterQuake > 0)
            {
                // For example, a ratio of 0.5 gives scale 1.075 and alpha 0.5.
                t = Game2.instance.currentDrawing.onInterQuake / Game2.instance.currentDrawing.onInterQuakeMax;
            }

            transform.localScale = Vector3.one * Mathf.Lerp(1, 1.15f, t);

            Color lineColor = color;

            lineColor.a = Mathf.Lerp(1f, 0f, t);

            for (int i = 0; i < lines.Length; i++) {
                lines[i].GetComponent<SpriteRenderer>().color = lineColor;
            }                       
        }
        else {
            gameObject.transform.position = new Vector3(-20, -20, 0);
        }
	}
}
