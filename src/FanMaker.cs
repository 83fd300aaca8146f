/*
 * Builds a fan-shaped mesh. SetFirstPoint seeds two base vertices with their UVs and releases any
 * earlier mesh. Each CreateMesh call then adds one rim vertex, a UV whose v grows with the
 * distance covered, and one triangle from vertex 0. isClockwise picks the left or right edge and
 * the winding in both steps.
 */
using UnityEngine;
using Dralavel;
public class FanMaker : MeshMaker
{
    /// <summary>
    /// メッシュ作り
    /// </summary>
    protected override void CreateMesh(MeshInfo MeshInfo)
    {
        // Needs at least two entries in points, since the step between the last two drives the UV.
        var prevPos = points[points.Count - 2];
        var currentPos = points[points.Count - 1];

        if (isClockwise)
        {
            vertices.Add(MeshInfo.Left);
        }
        else
        {
            vertices.Add(MeshInfo.Right);
        }
        if (offset % 2 == 1)
        {
            xoffset += (currentPos - prevPos).magnitude / uScrollSpeed;
            uvs.Add(new Vector2(0, xoffset));
        }
        else
        {
            xoffset += (currentPos - prevPos).magnitude / uScrollSpeed;
            uvs.Add(new Vector2(0, xoffset));
        }

        if (isClockwise)
        {
            // If offset is 1 on the first call, the first triangle is 0,1,2, and each later call
            // links vertex 0 to the previous rim vertex and the new one.
            centerTris.Add(0);
            centerTris.Add(offset);
            centerTris.Add(offset + 1);
        }
        else
        {
            centerTris.Add(0);
            centerTris.Add(offset + 1);
            centerTris.Add(offset);
        }
        offset++;
    }
    protected override void SetFirstPoint(MeshInfo MeshInfo)
    {
        points.Add(MeshInfo.Pos);
        if(isClockwise)
        {
            vertices.Add(MeshInfo.Right);
            vertices.Add(MeshInfo.Left);
        }
        else
        {
            vertices.Add(MeshInfo.Left);
            vertices.Add(MeshInfo.Right);
        }
        
        uvs.Add(new Vector2(1, 0));
        uvs.Add(new Vector2(0, 0));
        // The mesh of an earlier MakeMesh (a pooled maker used again) is released first.
        if (mesh != null)
        {
            Destroy(mesh);
        }
        mesh = new Mesh();
    }
}
