/*
 * Generates a ring-shaped strip mesh around the Y axis from stacked rings. The bottom ring has
 * radius _vUnder at y 0 and the top ring has radius _vTop at height _vHightUp; with vCenterFlag a
 * middle ring sits at _vHightCenter. Each ring holds _displays columns plus one seam vertex. Init
 * allocates buffers and random jag factors, CreateMesh fills positions, colors, UVs and optional
 * normals into the shared _mesh, and CreatTriangles stitches neighbouring rings into quads. With
 * meshUpdateFlag, Update rebuilds every frame, then SetCurve overwrites settings from
 * AnimationCurves by elapsed time, so curve values show in the following frame.
 */
using UnityEngine;

public class CreateMeshCylinderScript : MonoBehaviour
{
    //------Base----------
    /// <summary>
    /// 切割確定圓形
    /// </summary>
    public int _split = 16;
    /// <summary>
    /// 柱體上首尺寸
    /// </summary>
    public float _vTop = 0.5f;
    /// <summary>
    /// 柱體下首尺寸
    /// </summary>
    public float _vUnder = 0.5f;
    /// <summary>
    /// 上端高度
    /// </summary>
    public float _vHightUp = 1f;
    /// <summary>
    /// 中間高度
    /// </summary>
    public float _vHightCenter = 0.5f;
    /// <summary>
    /// 上端顏色
    /// </summary>
    public Color _colorTop = new Color(1f, 0f, 0f, 1f);
    /// <summary>
    /// 中央顏色
    /// </summary>
    public Color _colorCenter = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// 下端顏色
    /// </summary>
    public Color _colorUnder = new Color(0.5f, 1f, 1f, 0.5f);
    /// <summary>
    /// 中心點
    /// </summary>
    public bool vCenterFlag = false;
    /// <summary>
    /// 區域設定
    /// </summary>
    public int _displays = 16;
    /// <summary>
    /// 填滿UV檔位置X
    /// </summary>
    public float _scaleUV_x = 1f;
    /// <summary>
    /// 填滿UV檔位置Y
    /// </summary>
    public float _scaleUV_y = 1f;

    //-----Create Mesh-----
    /// <summary>
    /// 下方顏色填滿
    /// </summary>
    public bool _colorUnderFlag = false;
    /// <summary>
    /// jagged+invisible
    /// </summary>
    public float _jagged = 0f;
    /// <summary>
    /// 漸層
    /// </summary>
    public bool _gaussAlpha = false;
    /// <summary>
    /// 摺疊
    /// </summary>
    public float _spiral = 0f;
    /// <summary>
    /// 翻轉
    /// </summary>
    public bool _changUV = false;
    /// <summary>
    /// UV貼圖移動X
    /// </summary>
    public float _offsetUV_x = 0f;
    /// <summary>
    /// UV貼圖移動Y
    /// </summary>
    public float _offsetUV_y = 0f;
    /// <summary>
    /// 製作normal向量
    /// </summary>
    public bool _creatNormal = false;


    //---in schale stage---
    public bool displayFlag;
    /// <summary>
    /// These flags, with displayFlag above, each let SetCurve overwrite one setting from its curve
    /// while meshUpdateFlag is on.
    /// </summary>
    public bool vTopFlag;
    public bool vUnderFlag;
    public bool vHightFlag;
    public bool colorTopFlag;
    public bool colorTopAlpha;
    public bool colorUnderFlag;
    public bool colorUnderAlpha;
    public bool jaggedFlag;
    public bool SpiralFlag;

    /// <summary>
    /// Curves are sampled at seconds since startTime; by default each runs from 0 at 0 s to 1 at 1
    /// s.
    /// </summary>
    public AnimationCurve displayCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve vTopCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve vUnderCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve vHightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve colorTopCurve_r = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve colorTopCurve_g = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve colorTopCurve_b = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve colorTopCurve_a = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve colorUnderCurve_r = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve colorUnderCurve_g = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve colorUnderCurve_b = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve colorUnderCurve_a = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve jaggedCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve SpiralCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    /// <summary>
    /// One random factor in [0, 0.5) per vertex slot, scaled by _jagged to push column directions
    /// outward; CreateMesh keeps it between rebuilds, so the jag shape holds still until Init(true)
    /// re-rolls it.
    /// </summary>
    float[] rnd;
    
    Vector3[] vertices;
    Vector3[] normals;
    Vector2[] uvs;
    Color[] colors;
    /// <summary>
    /// Column directions; its length also records the column count the buffers were last sized for,
    /// so the initial 90 differs from _displays and makes the first CreateMesh resize.
    /// </summary>
    Vector3[] _vSplit = new Vector3[360 / 4];
    /// <summary>
    /// 1/_split: the angle step as a fraction of a turn and the U step per column.
    /// </summary>
    float _nDiv;

    public bool timeScaleFlag = true;
    public bool meshUpdateFlag = false;
    Mesh _mesh;
    MeshFilter getMeshFilter;
    /// <summary>
    /// startTime and timer use the clock picked by timeScaleFlag: scaled game time or real time
    /// since startup.
    /// </summary>
    float startTime;
    float timer;
    public bool updateDelayFlag = false;
    public float updateDelayTime = 0f;

    void OnEnable()
    {
        // true re-rolls the jag factors before the first build.
        Init(true);
        getMeshFilter.mesh = CreateMesh();
    }

    public void Init(bool b)
    {
        if (!getMeshFilter) getMeshFilter = gameObject.GetComponent<MeshFilter>();

        _mesh = new Mesh();
        // DontSave keeps the generated mesh out of saved scenes and assets.
        _mesh.hideFlags = HideFlags.DontSave;

        _split = Mathf.Clamp(_split, 1, 128);

        int vertexCount;
        // Two or three rings of _displays + 1 vertices, the extra one being the seam copy of the
        // ring's first vertex; _displays 16 gives 34 or 51.
        if (!vCenterFlag) vertexCount = (_displays + 1) * 2;
        else vertexCount = (_displays + 1) * 3;

        vertices = new Vector3[vertexCount];
        normals = new Vector3[vertexCount];
        uvs = new Vector2[vertexCount];
        colors = new Color[vertexCount];

        if (b == true)
        {
            rnd = new float[vertexCount];

            for (int i = 0; i < vertexCount; i++)
            {
                rnd[i] = UnityEngine.Random.Range(0f, 0.5f);
            }
        }
        else
        {
            // With false the jag factors stay as they are and the mesh is rebuilt at once.
            getMeshFilter.mesh = CreateMesh();
        }

        _nDiv = 1f / _split;
    }

    void Start()
    {
        //Animation for mesh
        if (meshUpdateFlag == true)
        {
            if (timeScaleFlag == true)
            {
                // Set only in Start, and only when meshUpdateFlag is already on there, so curve
                // time counts from this moment plus any delay.
                startTime = Time.time;
                if (updateDelayFlag == true) startTime += updateDelayTime;
            }
            else
            {
                startTime = Time.realtimeSinceStartup;
                if (updateDelayFlag == true) startTime += updateDelayTime;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (meshUpdateFlag == true)
        {
            if (timeScaleFlag == true)
            {
                timer = Time.time;
            }
            else
            {
                timer = Time.realtimeSinceStartup;
            }

            // Leaves the mesh unchanged until the delayed start time has passed.
            if (updateDelayFlag == true && startTime >= timer) return;

            getMeshFilter.mesh = CreateMesh();
            // Curves run after the build, so the values they set appear in the next frame's mesh.
            SetCurve();
        }
    }

    Mesh CreateMesh()
    {
        // Resizes when the column count changed, for example through displayCurve. rnd only grows
        // and keeps its earlier factors, so existing columns keep their jag.
        if (_displays != _vSplit.Length)
        {
            _displays = Mathf.Clamp(_displays, 1, 128);
            _vSplit = new Vector3[_displays];
            int vertexCount = (_displays + 1) * (vCenterFlag ? 3 : 2);
            vertices = new Vector3[vertexCount];
            normals = new Vector3[vertexCount];
            uvs = new Vector2[vertexCount];
            colors = new Color[vertexCount];
            if (rnd.Length < vertexCount)
            {
                int oldLength = rnd.Length;
                System.Array.Resize(ref rnd, vertexCount);
                for (int j = oldLength; j < vertexCount; j++) rnd[j] = UnityEngine.Random.Range(0f, 0.5f);
            }
        }

        // Alpha step for the _gaussAlpha ramp. With _displays 16 and alpha 1 the step is 0.125, so
        // alpha rises 0, 0.125 … 0.875 over columns 0-7. From column 8 it drops by 0.125 per
        // column and reaches 0 at 15. The step is multiplied by the stored alpha again, so alpha
        // 0.5 peaks at a quarter of that height.
        float colorBetween = _colorTop.a / (_displays / 2f);
        float colorBetween_under = _colorUnder.a / (_displays / 2f);
        float colorBetween_center = _colorCenter.a / (_displays / 2f);

        // The ramp writes the alpha fields in place; these copies are restored at the end so the
        // next rebuild starts from the set alpha, not a ramped one.
        float save_colorUnder_a = _colorUnder.a;
        float save_colorTop_a = _colorTop.a;
        float save_colorCenter_a = _colorCenter.a;

        for (int i = 0; i < _displays; i++)
        {
            // The angle is a share of _split, not _displays: fewer columns than _split give a
            // partial arc, more wrap past a full turn. _split 16 and i 4 give a quarter turn.
            float angle = (float)i / (float)_split * Mathf.PI * 2f;

            if (_jagged != 0)
            {
                // Jagged factor scales the unit direction; the row size is applied at the vertex.
                _vSplit[i] = new Vector3(Mathf.Cos(angle) * (1f + _jagged * rnd[i]), 0, Mathf.Sin(angle) * (1f + _jagged * rnd[i]));
            }
            else
            {
                _vSplit[i] = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
            }

                // This pass colors only the bottom ring, indices 0 to _displays - 1.
                if (_colorUnderFlag == true)
                {

                    if (_gaussAlpha)
                    {
                        if (i < (_displays / 2f)) _colorUnder.a = colorBetween_under * i * save_colorUnder_a;
                        if ((_displays - i) <= (_displays / 2f)) _colorUnder.a -= colorBetween_under * save_colorUnder_a;

                    }

                    colors[i] = _colorUnder;
                }
                else
                {

                    if (_gaussAlpha)
                    {
                        if (i < (_displays / 2f)) _colorTop.a = colorBetween * i * save_colorTop_a;
                        if ((_displays - i) <= (_displays / 2f)) _colorTop.a -= colorBetween * save_colorTop_a;
                    }

                    colors[i] = _colorTop;
                }
        }

        float _spiral_cnt = 0;
        for (int i = 0; i < _displays; i++)
        {
            Vector2 uvs_top;
            Vector2 uvs_center = new Vector2(0f, 0f);

            // U runs around the ring and V up the side, swapped when _changUV is set; the middle
            // ring's V is the height fraction _vHightCenter/_vHightUp of the full V.
            if (!_changUV)
            {
                uvs[i] = new Vector2(i * _nDiv * _scaleUV_x + _offsetUV_x, + _offsetUV_y);
                if (vCenterFlag)
                {
                    uvs_top = new Vector2(uvs[i].x, _scaleUV_y + uvs[i].y);
                    uvs_center = new Vector2(uvs[i].x, _scaleUV_y * (_vHightCenter / _vHightUp) + uvs[i].y);
                }
                else 
                {
                    uvs_top = new Vector2(uvs[i].x, _scaleUV_y + uvs[i].y);
                }
            }
            else
            {
                uvs[i] = new Vector2(_offsetUV_y, i * _nDiv * _scaleUV_x + _offsetUV_x);
                if (vCenterFlag)
                {
                    uvs_top = new Vector2(_scaleUV_y + uvs[i].x, uvs[i].y);
                    uvs_center = new Vector2(_scaleUV_y * (_vHightCenter / _vHightUp) + uvs[i].x, uvs[i].y);
                }
                else 
                {
                    uvs_top = new Vector2(_scaleUV_y + uvs[i].x, uvs[i].y);
                }
            }

            if (vCenterFlag)
            {
                uvs[i + (_displays + 1)] = uvs_center;
                uvs[i + (_displays + 1) * 2] = uvs_top;
            }
            else
            {
                uvs[i + (_displays + 1)] = uvs_top;
            }

            // _spiral_cnt grows by _spiral * 0.01 per column and widens every later column; with
            // _spiral 1, column 10 sits 0.1 further out.
            vertices[i] = _vSplit[i] * (_vUnder + _spiral_cnt);
            if (vCenterFlag)
            {
                if (_vHightUp != 0f)
                {
                    // The middle radius is blended between bottom and top by the height fraction:
                    // _vUnder 0.5, _vTop 1, _vHightCenter 0.5 and _vHightUp 1 give 0.75.
                    Vector3 a = _vSplit[i] * (_vUnder + (_vTop - _vUnder) * (_vHightCenter / _vHightUp) + _spiral_cnt);
                    a.y = _vHightCenter;
                    vertices[i + _displays + 1] = a;
                }
                else
                {
                    // Used only when the top height is zero; the middle row then lies flat at y 0
                    // and _vHightCenter is its radius.
                    Vector3 a = _vSplit[i] * (_vHightCenter + _spiral_cnt);
                    a.y = 0;
                    vertices[i + _displays + 1] = a;
                }
            }

            Vector3 b = _vSplit[i] * (_vTop + _spiral_cnt);
            b.y = _vHightUp;

            if (vCenterFlag)
            {
                vertices[i + (_displays + 1) * 2] = b;
            }
            else
            {
                vertices[i + _displays + 1] = b;
            }

            if (_gaussAlpha)
            {
                if (i < (_displays / 2f))
                {
                    _colorTop.a = colorBetween * i * save_colorTop_a;
                    if (vCenterFlag) _colorCenter.a = colorBetween_center * i * save_colorCenter_a;
                }
                if ((_displays - i) <= (_displays / 2f))
                {
                    _colorTop.a -= colorBetween * save_colorTop_a;
                    if (vCenterFlag) _colorCenter.a -= colorBetween_center * save_colorCenter_a;
                }
            }


            _spiral_cnt += _spiral * 0.01f;


            if (vCenterFlag)
            {
                colors[i + (_displays + 1)] = _colorCenter;
                colors[i + (_displays + 1) * 2] = _colorTop;
            }
            else
            {
                colors[i + (_displays + 1)] = _colorTop;
            }
        }

        if (_creatNormal)
        {
            for (int i = 0; i < _displays; i++)
            {
                int next_cnt;
                if (i == (_displays - 1)) next_cnt = 0;
                else next_cnt = i + 1;
                // Cross product of the edge to the next column (the last column wraps to 0) and
                // the edge up to the next ring; written to the bottom ring and the ring above it.
                Vector3 vNormalX = vertices[next_cnt] - vertices[i];
                Vector3 vNormalZ = vertices[i + (_displays + 1)] - vertices[i];

                Vector3 vNormal = Vector3.Cross(vNormalX, vNormalZ);
                vNormal *= 0.5f;
                vNormal.Normalize();

                normals[i] = vNormal;
                normals[i + (_displays + 1)] = vNormal;
            }
        }

        int w = _displays;
        int lastPoint;
        int lastPointOnEdge = 0;

        if (vCenterFlag)
        {
            lastPoint = (_displays + 1) * 3 - 1;
            lastPointOnEdge = (_displays + 1) * 2 - 1;
        }
        else
        {
            lastPoint = (_displays + 1) * 2 - 1;
        }

        // Closes each ring: index _displays of a row copies the row's first vertex, so the seam
        // can carry its own UV.
        vertices[w] = vertices[0];
        normals[w] = normals[0];

        if (vCenterFlag)
        {
            vertices[lastPoint] = vertices[(_displays + 1) * 2];
            normals[lastPoint] = normals[_displays + 1] * 2f;

            vertices[lastPointOnEdge] = vertices[_displays + 1];
            normals[lastPointOnEdge] = normals[_displays + 1];
        }
        else
        {
            vertices[lastPoint] = vertices[_displays + 1];
            normals[lastPoint] = normals[_displays + 1];
        }


        // Seam UVs sit at u = _scaleUV_x + offset, the value column _split would get, so a full
        // ring wraps the texture once.
        if (!_changUV)
        {
            uvs[w] = new Vector2(_scaleUV_x + _offsetUV_x, _offsetUV_y);
            if(vCenterFlag) uvs[lastPointOnEdge] = new Vector2(_scaleUV_x + _offsetUV_x, _scaleUV_y * (_vHightCenter / _vHightUp) + _offsetUV_y);
            uvs[lastPoint] = new Vector2(_scaleUV_x + _offsetUV_x, _scaleUV_y + _offsetUV_y);
        }
        else
        {
            uvs[w] = new Vector2(_offsetUV_y, _scaleUV_x + _offsetUV_x);
            if(vCenterFlag) uvs[lastPointOnEdge] = new Vector2(_scaleUV_y * (_vHightCenter / _vHightUp) + _offsetUV_y, _scaleUV_x + _offsetUV_x);
            uvs[lastPoint] = new Vector2(_scaleUV_y + _offsetUV_y, _scaleUV_x + _offsetUV_x);
        }

        colors[lastPoint] = _colorTop;

        if (_colorUnderFlag == true)
        {
            colors[w] = _colorUnder;
        }
        else
        {
            colors[w] = _colorTop;
        }

        if (vCenterFlag)
        {
            colors[lastPointOnEdge] = _colorCenter;
        }

        // Sized for _displays + 1 quads per band; slots left unfilled stay 0 and form zero-area
        // triangles on vertex 0.
        int[] triangles;
        if (vCenterFlag)
        {
            triangles = new int[(_displays + 1) * 6 * 2];
        }
        else
        {
            triangles = new int[(_displays + 1) * 6];
        }

        // Only a closed ring without spiral joins the last column to the seam vertex; otherwise
        // one quad fewer keeps an arc or spiral open instead of bridging back to the start.
        if (_spiral == 0 && _displays == _split) 
        {
            CreatTriangles(_displays, triangles);
        }
        else
        {
            CreatTriangles(_displays - 1, triangles);
        }

        _colorUnder.a = save_colorUnder_a;
        _colorTop.a = save_colorTop_a;
        if (vCenterFlag) _colorCenter.a = save_colorCenter_a;

        // Vertices precede triangles because Unity checks indices against the current vertex
        // count; the same _mesh is refilled on each rebuild.
        _mesh.vertices = vertices;
        if (_creatNormal) _mesh.normals = normals;
        _mesh.uv = uvs;
        _mesh.colors = colors;
        _mesh.triangles = triangles;
        // RecalculateNormals derives normals from the triangles and replaces the array assigned
        // above.
        if (_creatNormal) _mesh.RecalculateNormals();
        _mesh.Optimize();
        // MarkDynamic suits the per-frame rebuilds done in Update.
        _mesh.MarkDynamic();

        return _mesh;
    }

    /// <summary>
    /// Fills two triangles per column between neighbouring rings, or four with vCenterFlag; the
    /// stride _displays + 1 comes from the field, the parameter only bounds the loop. For _displays
    /// 16, column 0 gives (0, 1, 17) and (1, 18, 17), and the middle band adds (17, 18, 34) and
    /// (18, 35, 34).
    /// </summary>
    void CreatTriangles(int displays, int[] triangles)
    {
        for (int i = 0; i < displays; i++)
        {
            if (vCenterFlag)
            {
                //arrange of center point
                triangles[i * 12 + 0] = i;
                triangles[i * 12 + 1] = i + 1;
                triangles[i * 12 + 2] = i + (_displays + 1);
                triangles[i * 12 + 3] = triangles[i * 12 + 1];
                triangles[i * 12 + 4] = triangles[i * 12 + 1] + (_displays + 1);
                triangles[i * 12 + 5] = triangles[i * 12 + 2];
                triangles[i * 12 + 6] = i + (_displays + 1);
                triangles[i * 12 + 7] = i + (_displays + 2);
                triangles[i * 12 + 8] = i + (_displays + 1) + (_displays + 1);
                triangles[i * 12 + 9] = triangles[i * 12 + 1] + (_displays + 1);
                triangles[i * 12 + 10] = triangles[i * 12 + 1] + (_displays + 1) + (_displays + 1);
                triangles[i * 12 + 11] = triangles[i * 12 + 0] + (_displays + 1) + (_displays + 1);

            }
            else
            {
                //mesh arrange
                triangles[i * 6 + 0] = i;
                triangles[i * 6 + 1] = i + 1;
                triangles[i * 6 + 2] = i + (_displays + 1);
                triangles[i * 6 + 3] = triangles[i * 6 + 1];
                triangles[i * 6 + 4] = triangles[i * 6 + 1] + (_displays + 1);
                triangles[i * 6 + 5] = triangles[i * 6 + 2];
            }
        }
    }

    /// <summary>
    /// Samples each enabled curve at seconds since startTime and writes the result over the
    /// matching public setting.
    /// </summary>
    void SetCurve()
    {
        if (displayFlag == true)
        {
            float f = (float)_displays;
            f = displayCurve.Evaluate(timer - startTime);
            // Truncated to a whole column count; CreateMesh sees the changed count, resizes and
            // raises values below 1 to 1.
            _displays = (int)f;
        }
        if (vTopFlag == true) _vTop = vTopCurve.Evaluate(timer - startTime);
        if (vUnderFlag == true) _vUnder = vUnderCurve.Evaluate(timer - startTime);
        if (vHightFlag == true) _vHightUp = vHightCurve.Evaluate(timer - startTime);
        if (colorTopFlag == true)
        {
            _colorTop.r = colorTopCurve_r.Evaluate(timer - startTime);
            _colorTop.g = colorTopCurve_g.Evaluate(timer - startTime);
            _colorTop.b = colorTopCurve_b.Evaluate(timer - startTime);
        }
        if (colorTopAlpha == true) _colorTop.a = colorTopCurve_a.Evaluate(timer - startTime);

        if (colorUnderFlag == true)
        {
            _colorUnder.r = colorUnderCurve_r.Evaluate(timer - startTime);
            _colorUnder.g = colorUnderCurve_g.Evaluate(timer - startTime);
            _colorUnder.b = colorUnderCurve_b.Evaluate(timer - startTime);
        }
        if (colorUnderAlpha == true) _colorUnder.a = colorUnderCurve_a.Evaluate(timer - startTime);
        if (jaggedFlag == true) _jagged = jaggedCurve.Evaluate(timer - startTime);
        if (SpiralFlag == true) _spiral = SpiralCurve.Evaluate(timer - startTime);
    }



/// <summary>
/// Inspector edits rerun OnEnable, which reallocates, re-rolls the jag factors and rebuilds the
/// mesh.
/// </summary>
void OnValidate(){
        OnEnable();
    }
}
