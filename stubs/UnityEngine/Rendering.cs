// Stand-in for the Unity engine: rendering state (Renderer, SpriteRenderer, MeshRenderer, TextMesh, LineRenderer,
// TrailRenderer, ParticleSystem, MeshFilter, Mesh, Material, Shader, Texture, Texture2D, Cubemap, Sprite, Font).
// Nothing is drawn; only the values are kept (line points and particles are not).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    public class Shader : Object
    {
        Shader()
        {
        }

        // Every shader exists: a shader object with that name.
        public static Shader Find(string name)
        {
            // Unity instead returns null for a shader name it cannot find.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }

        public int width { get; set; }

        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Only a PNG's size is read; other data gives false.
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also accepts JPG and fills the texture with the decoded pixels;
            // here no pixels are kept.
            if (data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Cubemap : Texture
    {
        Cubemap()
        {
        }
    }

    public class Font : Object
    {
        Font()
        {
        }
    }

    public class Sprite : Object
    {
        Sprite()
        {
        }

        public Rect rect { get; private set; }

        public bool packed
        {
            // Always false, and the offset below is always zero, whereas Unity reports these from
            // the sprite's atlas packing.
            get { return false; }
        }

        public Vector2 textureRectOffset
        {
            get { return Vector2.zero; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // Only the rect is kept; the texture, pivot and pixels per unit are dropped, unlike
            // Unity's Sprite, which reports them.
            Sprite sprite = new Sprite();
            sprite.rect = rect;
            return sprite;
        }
    }

    // Shader properties by name; color is "_Color", mainTexture and mainTextureOffset are "_MainTex".
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Shader shader;

        Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = ReferenceEquals(shader, null) ? "" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public int renderQueue { get; set; } = 2000;

        // "_Color"; white until set.
        public Color color
        {
            get
            {
                Color c;
                return colors.TryGetValue("_Color", out c) ? c : Color.white;
            }
            set { colors["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get
            {
                Texture t;
                return textures.TryGetValue("_MainTex", out t) ? t : null;
            }
            set { textures["_MainTex"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { offsets["_MainTex"] = value; }
        }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            textures[propertyName] = texture;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }
    }

    // One material per renderer. Reading material (or materials) gives this renderer its own copy of the
    // shared one the first time (a blank one if it has none); setting material shares the given one again.
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized]
        Material ownMaterial;

        public Material material
        {
            get
            {
                if (ReferenceEquals(ownMaterial, null) || !ReferenceEquals(ownMaterial, sharedMaterial))
                {
                    ownMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                    sharedMaterial = ownMaterial;
                }
                return ownMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = null;
            }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
        }

        // World-space box; a plain renderer has no size of its own.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // A TextMesh is its own MeshRenderer here (in Unity every TextMesh comes with one), so GetComponent<Renderer>()
    // and GetComponent<MeshRenderer>() on a text object find it.
    // Size for bounds: a line is characterSize * 1.3 local units high; a wide (CJK, full-width) character is as wide
    // as a line is high, any other character half that; lines after the first add lineSpacing times the line height.
    public class TextMesh : MeshRenderer
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public TextAlignment alignment = TextAlignment.Left;
        public float lineSpacing = 1f;

        public override Bounds bounds
        {
            get
            {
                float lineHeight = characterSize * 1.3f;
                string[] lines = (text ?? "").Split('\n');
                float w = 0f;
                foreach (string line in lines)
                {
                    float lw = 0f;
                    foreach (char c in line)
                    {
                        lw += c >= '\u1100' && (c < '\uFF61' || c > '\uFFDC') ? lineHeight : lineHeight * 0.5f;
                    }
                    w = Math.Max(w, lw);
                }
                float h = string.IsNullOrEmpty(text) ? 0f : lineHeight * (1f + (lines.Length - 1) * lineSpacing);
                int col = (int)anchor % 3;
                int row = (int)anchor / 3;
                float x0 = col == 0 ? 0f : col == 1 ? -w / 2f : -w;
                float y1 = row == 0 ? 0f : row == 1 ? h / 2f : h;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 4; i++)
                {
                    Vector3 p = transform.TransformPoint(x0 + (i % 2) * w, y1 - (i / 2) * h, 0f);
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) / 2f, max - min);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class ParticleSystem : Component
    {
        public int maxParticles = 1000;

        /// <summary>
        /// Play, Pause, Clear and Simulate do nothing here, while Unity's start, pause, empty and
        /// advance the emitted particles.
        /// </summary>
        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Clear()
        {
        }

        public void Simulate(float t)
        {
        }
    }

    public class Mesh : Object
    {
        public Mesh()
        {
        }

        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Vector3[] normals { get; set; } = new Vector3[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        public Color[] colors { get; set; } = new Color[0];

        public int[] triangles { get; set; } = new int[0];

        public void MarkDynamic()
        {
        }

        public void Optimize()
        {
        }

        // Each vertex gets the normalized sum of the normals of the triangles using it.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i].Normalize();
            }
            normals = n;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            // Returns the shared mesh itself; Unity's MeshFilter.mesh gives the filter its own
            // copy on first read, so edits here reach every user of the mesh.
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }
}
