/*
 * Plays a one-shot expanding frame. Setup sets the colour, start delay and duration. Update then
 * waits out the delay and builds four edge sprites around the play area. Over maxTime seconds it
 * grows the frame to scale 1.15 and fades its alpha to zero, then destroys the whole object.
 */
using UnityEngine;

public class fxFullWave : MonoBehaviour {

    public GameObject line;
    GameObject[] lines;

    Color color;

    float delay;
    bool constructed;

    float time;
    float maxTime = 2;

    const float lineWidth = 0.05f;

    // Use this for initialization
    public void Setup(Color _color, float _delay = 0, float _maxTime = 2) {

        color = _color;
        delay = _delay;

        maxTime = _maxTime;

        // time counts down from maxTime. Without a Setup call it stays 0, so once built the frame
        // neither animates nor destroys itself.
        time = _maxTime;
    }

    void Make() {

        lines = new GameObject[4];

        Rect playfield = DrawingInstance.GetPlayfield();

        // Frame width and height are the round's tile counts times the model quad's size.
        float xWidth = Game2.instance.currentRound.tWidth * Game2.instance.model_quad.GetPropSize();
        float yWidth = Game2.instance.currentRound.tHeight * Game2.instance.model_quad.GetPropSize();

        Vector3 linePosition = new Vector3(xWidth / 2, playfield.center.y, 0);
        // Sprites are spawned at world positions and then parented. SetParent keeps world position
        // by default, so the edges sit at these coordinates regardless of where this object is.
        lines[0] = Instantiate(line, linePosition, Quaternion.identity);
        lines[0].GetComponent<SpriteRenderer>().color = color;
        lines[0].transform.localScale = new Vector3(lineWidth, yWidth - lineWidth, 0);
        lines[0].transform.SetParent(transform);

        linePosition = new Vector3(-1 * xWidth / 2, playfield.center.y, 0);
        lines[1] = Instantiate(line, linePosition, Quaternion.identity);
        lines[1].GetComponent<SpriteRenderer>().color = color;
        lines[1].transform.localScale = new Vector3(lineWidth, yWidth - lineWidth, 0);
        lines[1].transform.SetParent(transform);

        linePosition = new Vector3(playfield.center.x, yWidth / 2 + playfield.center.y, 0);
        lines[2] = Instantiate(line, linePosition, Quaternion.identity);
        lines[2].GetComponent<SpriteRenderer>().color = color;
        // Horizontal edges are one lineWidth longer and vertical edges one lineWidth shorter, so
        // the corners are covered.
        lines[2].transform.localScale = new Vector3(xWidth + lineWidth, lineWidth, 0);
        lines[2].transform.SetParent(transform);

        linePosition = new Vector3(playfield.center.x, -1 * yWidth / 2 + playfield.center.y, 0);
        lines[3] = Instantiate(line, linePosition, Quaternion.identity);
        lines[3].GetComponent<SpriteRenderer>().color = color;
        lines[3].transform.localScale = new Vector3(xWidth + lineWidth, lineWidth, 0);
        lines[3].transform.SetParent(transform);

        constructed = true;
    }

	void Update () {

        if (!constructed) {
            delay -= Time.deltaTime;
            if (delay <= 0) {
                // Make sets constructed, so the frame is built only once.
                Make();
            }
        }
        else {
            if (time > 0){

                time -= Time.deltaTime;

                // Progress runs from 0 to 1 as time drains and is shaped by Easing.Circular.Out;
                // the scale and fade below both follow it.
                float t = Easing.Circular.Out(1 - time / maxTime);
                
                transform.localScale = Vector3.one * Mathf.Lerp(1, 1.15f, t);

                Color lineColor = color;

                lineColor.a = Mathf.Lerp(1f, 0f, t);

                for (int i = 0; i < lines.Length; i++) {
                    lines[i].GetComponent<SpriteRenderer>().color = lineColor;
                }

                if (time <= 0) {
                    // Destroying this object also removes the edge sprites parented to it.
                    Destroy(gameObject);
                }
            }
        }

	}
}
