/*
 * Tints the vertices of a UI graphic with a vertical gradient, from bottomColor at the lowest
 * vertex to topColor at the highest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
            return;

        List<UIVertex> vertices = new List<UIVertex>();
        helper.GetUIVertexStream(vertices);

        // Both bounds start at the first vertex of the stream, and the loop widens them to the Y
        // range of the whole mesh.
        float bottomY = vertices[0].position.y;
        float topY = vertices[0].position.y;

        for (int i = 1; i < vertices.Count; i++)
        {
            float y = vertices[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float height = topY - bottomY;

        var v = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref v, i);                
            // Height is normalised within that range. A vertex a quarter of the way up gets a
            // colour 25% of the way from bottomColor to topColor.
            v.color = Color32.Lerp(bottomColor, topColor, (v.position.y - bottomY) / height);
            helper.SetUIVertex(v, i);
        }
    }
}
