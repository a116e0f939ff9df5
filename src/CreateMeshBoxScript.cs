/*
 * Builds a unit cube mesh with one vertex color and gives it to the MeshFilter on the same
 * GameObject, in the editor as well as in play mode. OnEnable calls Init, which allocates the
 * buffers and reads pivotUnder, and then CreateMesh, which fills 24 vertices, copies the fixed
 * 36-entry index table and uploads everything. Each face has its own four vertices so it can carry
 * its own normal and UVs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CreateMeshBoxScript : MonoBehaviour
{
    public Color color = new Color(1, 1, 1, 1);
    /// <summary>
    /// Read only in Init, so a change takes effect on the next OnEnable; true lifts the cube by 0.5
    /// so it spans y 0 to 1 and rests on the pivot instead of being centred on it.
    /// </summary>
    public bool pivotUnder = false;

    float posy;

    Vector3[] vertices;
    Vector3[] normals;
    Vector2[] uvs;
    Color[] colors;
    int[] triangles;

    /// <summary>
    /// Scratch values for the normal loop in CreateMesh; no other method reads them.
    /// </summary>
    float mn_x, mn_y, mn_z;
    int[] mt;

    Mesh _mesh;

    public void OnEnable()
    {
        // Init must run first: CreateMesh writes into the arrays and mesh it allocates, and posy
        // is set there.
        Init();
        CreateMesh();
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    void Init()
    {
        _mesh = new Mesh();
        vertices = new Vector3[24];
        normals = new Vector3[24];
        uvs = new Vector2[24];
        colors = new Color[24];
        triangles = new int[36];

        // Twelve triangles as vertex indices, two per face; for example 0,3,1 and 0,2,3 cover the
        // z +0.5 vertices 0 to 3, and 8,5,9 with 8,4,5 cover the top.
        mt = new int[] { 0, 3, 1, 0, 2, 3, 8, 5, 9, 8, 4, 5, 10, 7, 11, 10, 6, 7, 12, 13, 14, 12, 15, 13, 16, 17, 18, 16, 19, 17, 20, 21, 22, 20, 23, 21 };

        if (pivotUnder) posy = 0.5f;
        else posy = 0f;
    }

    /// <summary>
    /// Creates the mesh.
    /// </summary>
    void CreateMesh()
    {
        // Corners shared by faces are repeated so each copy can have its own normal and UV.
        // Groups: z+ is 0-3, the top is 4,5,8,9, the back is 6,7,10,11, the bottom is 12-15, x- is
        // 16-19 and x+ is 20-23.
        vertices[0] = new Vector3(0.5f, -0.5f + posy, 0.5f);   // f
        vertices[1] = new Vector3(-0.5f, -0.5f + posy, 0.5f);  // c
        vertices[2] = new Vector3(0.5f, 0.5f + posy, 0.5f);    // e
        vertices[3] = new Vector3(-0.5f, 0.5f + posy, 0.5f);   // d

        vertices[4] = new Vector3(0.5f, 0.5f + posy, -0.5f);   // g
        vertices[5] = new Vector3(-0.5f, 0.5f + posy, -0.5f);  // h
        vertices[6] = new Vector3(0.5f, -0.5f + posy, -0.5f);  // b
        vertices[7] = new Vector3(-0.5f, -0.5f + posy, -0.5f); // a

        vertices[8] = new Vector3(0.5f, 0.5f + posy, 0.5f);    // e
        vertices[9] = new Vector3(-0.5f, 0.5f + posy, 0.5f);   // d
        vertices[10] = new Vector3(0.5f, 0.5f + posy, -0.5f);  // g
        vertices[11] = new Vector3(-0.5f, 0.5f + posy, -0.5f); // h

        vertices[12] = new Vector3(0.5f, -0.5f + posy, -0.5f);  // b
        vertices[13] = new Vector3(-0.5f, -0.5f + posy, 0.5f);  // c
        vertices[14] = new Vector3(-0.5f, -0.5f + posy, -0.5f); // a
        vertices[15] = new Vector3(0.5f, -0.5f + posy, 0.5f);   // f

        vertices[16] = new Vector3(-0.5f, -0.5f + posy, 0.5f);   // c
        vertices[17] = new Vector3(-0.5f, 0.5f + posy, -0.5f);  // h
        vertices[18] = new Vector3(-0.5f, -0.5f + posy, -0.5f); // a
        vertices[19] = new Vector3(-0.5f, 0.5f + posy, 0.5f);   // d

        vertices[20] = new Vector3(0.5f, -0.5f + posy, -0.5f);  // b
        vertices[21] = new Vector3(0.5f, 0.5f + posy, 0.5f);    // e
        vertices[22] = new Vector3(0.5f, -0.5f + posy, 0.5f);   // f
        vertices[23] = new Vector3(0.5f, 0.5f + posy, -0.5f);   // g

        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = color;
        }

        for (int i = 0; i < mt.Length; i++)
        {
            triangles[i] = mt[i];
        }


        uvs[0] = new Vector2(0f, 0f);
        uvs[1] = new Vector2(1f, 0f);
        uvs[2] = new Vector2(0f, 1f);
        uvs[3] = new Vector2(1f, 1f);

        uvs[4] = new Vector2(0f, 1f);
        uvs[5] = new Vector2(1f, 1f);
        uvs[6] = new Vector2(0f, 1f);
        uvs[7] = new Vector2(1f, 1f);

        uvs[8] = new Vector2(0f, 0f);
        uvs[9] = new Vector2(1f, 0f);
        uvs[10] = new Vector2(0f, 0f);
        uvs[11] = new Vector2(1f, 0f);

        uvs[12] = new Vector2(0f, 0f);
        uvs[13] = new Vector2(1f, 1f);
        uvs[14] = new Vector2(1f, 0f);
        uvs[15] = new Vector2(0f, 1f);

        uvs[16] = new Vector2(0f, 0f);
        uvs[17] = new Vector2(1f, 1f);
        uvs[18] = new Vector2(1f, 0f);
        uvs[19] = new Vector2(0f, 1f);

        uvs[20] = new Vector2(0f, 0f);
        uvs[21] = new Vector2(1f, 1f);
        uvs[22] = new Vector2(1f, 0f);
        uvs[23] = new Vector2(0f, 1f);

        for (int i = 0; i < normals.Length; i++)
        {
            // The ranges follow the face groups of the vertex table. Every index from 0 to 23
            // falls in exactly one range, so each normal gets set.
            if (i >= 0 && i < 4)
            {
                mn_x = 0f;
                mn_y = 0f;
                mn_z = 1;
            }
            if ((i >= 4 && i < 6) || (i >= 8 && i < 10))
            {
                mn_x = 0f;
                mn_y = 1;
                mn_z = 0f;
            }
            if ((i >= 6 && i < 8) || (i >= 10 && i < 12))
            {
                mn_x = 0f;
                mn_y = 0f;
                mn_z = -1;
            }
            if (i >= 12 && i < 16)
            {
                mn_x = 0f;
                mn_y = -1;
                mn_z = 0;
            }
            if (i >= 16 && i < 20)
            {
                mn_x = -1;
                mn_y = 0;
                mn_z = 0;
            }

            if (i >= 20 && i < 24)
            {
                mn_x = 1;
                mn_y = 0;
                mn_z = 0;
            }
            normals[i] = new Vector3(mn_x, mn_y, mn_z);
        }


        // Vertices go in before triangles, since Unity checks triangle indices against the current
        // vertex count.
        _mesh.vertices = vertices;
        _mesh.normals = normals;
        _mesh.uv = uvs;
        _mesh.colors = colors;
        _mesh.triangles = triangles;
        _mesh.Optimize();

        // Expects a MeshFilter on this GameObject; each OnEnable assigns a newly created mesh.
        gameObject.GetComponent<MeshFilter>().mesh = _mesh;
    }


}
