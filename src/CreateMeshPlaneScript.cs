/*
 * Builds a one-unit square quad from two triangles, standing in the XY plane or lying in the XZ
 * plane, and assigns it to this GameObject's MeshFilter, in the editor as well as in play mode.
 * OnEnable calls Init to allocate a new mesh and the four-vertex buffers, then CreateMesh to fill
 * and upload them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CreateMeshPlaneScript : MonoBehaviour
{
    /// <summary>
    /// true stands the quad upright in XY with normals toward -Z; false lays it flat in XZ with
    /// normals toward +Y.
    /// </summary>
    public bool yUpFlag = false;
    /// <summary>
    /// true puts one edge on the pivot so the quad spans 0 to 1 along Y or Z; false centres it.
    /// </summary>
    public bool pivotUnder = false;
    public bool colorUnderFlag = false;

    public Color color = new Color(1, 1, 1, 1);
    public Color colorUnder = new Color(1, 1, 1, 0);

    Vector3[] vertices;
    Vector3[] normals;
    Vector2[] uvs;
    Color[] colors;
    int[] triangles;

    Mesh _mesh;

    public void OnEnable()
    {
        Init();
        CreateMesh();
    }

    void Init()
    {
        _mesh = new Mesh();
        vertices = new Vector3[4];
        normals = new Vector3[4];
        uvs = new Vector2[4];
        colors = new Color[4];
        triangles = new int[6];
    }


    void CreateMesh()
    {
        if (pivotUnder && yUpFlag)
        {
            vertices[0] = new Vector3(-0.5f, 0f, 0f);
            vertices[1] = new Vector3(-0.5f, 1, 0);
            vertices[2] = new Vector3(0.5f, 0, 0);
            vertices[3] = new Vector3(0.5f, 1, 0);
        }
        else if (pivotUnder && !yUpFlag)
        {
            vertices[0] = new Vector3(-0.5f, 0, 0);
            vertices[1] = new Vector3(-0.5f, 0, 1);
            vertices[2] = new Vector3(0.5f, 0, 0f);
            vertices[3] = new Vector3(0.5f, 0, 1);
        }
        else if (!pivotUnder && yUpFlag)
        {
            vertices[0] = new Vector3(-0.5f, -0.5f, 0);
            vertices[1] = new Vector3(-0.5f, 0.5f, 0);
            vertices[2] = new Vector3(0.5f, -0.5f, 0);
            vertices[3] = new Vector3(0.5f, 0.5f, 0);
        }
        else
        {
            vertices[0] = new Vector3(-0.5f, 0f, -0.5f);
            vertices[1] = new Vector3(-0.5f, 0f, 0.5f);
            vertices[2] = new Vector3(0.5f, 0, -0.5f);
            vertices[3] = new Vector3(0.5f, 0, 0.5f);
        }

        // Vertices 0 and 2 form the low edge and 1 and 3 the high edge, so the two triangles share
        // the 1-2 diagonal.
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 2;
        triangles[3] = 2;
        triangles[4] = 1;
        triangles[5] = 3;

        uvs[0] = new Vector2(0f, 0f);
        uvs[1] = new Vector2(0f, 1f);
        uvs[2] = new Vector2(1f, 0f);
        uvs[3] = new Vector2(1f, 1f);

        // With colorUnderFlag the low edge takes colorUnder and the high edge color; the default
        // colorUnder has alpha 0, so the quad fades toward its low edge.
        if (!colorUnderFlag)
        {
            colors[0] = color;
            colors[1] = color;
            colors[2] = color;
            colors[3] = color;
        }
        else
        {
            colors[0] = colorUnder;
            colors[1] = color;
            colors[2] = colorUnder;
            colors[3] = color;
        }
        if (yUpFlag)
        {
            normals[0] = new Vector3(0f, 0f, -1f);
            normals[1] = new Vector3(0f, 0f, -1f);
            normals[2] = new Vector3(0f, 0f, -1f);
            normals[3] = new Vector3(0f, 0f, -1f);
        }
        else
        {
            normals[0] = new Vector3(0f, 1f, 0f);
            normals[1] = new Vector3(0f, 1f, 0f);
            normals[2] = new Vector3(0f, 1f, 0f);
            normals[3] = new Vector3(0f, 1f, 0f);
        }

        // Vertices precede triangles so Unity's index check against the vertex count passes.
        _mesh.vertices = vertices;
        _mesh.normals = normals;
        _mesh.uv = uvs;
        _mesh.colors = colors;
        _mesh.triangles = triangles;
        _mesh.Optimize();
        _mesh.MarkDynamic();
        GetComponent<MeshFilter>().mesh = _mesh;
    }
}
