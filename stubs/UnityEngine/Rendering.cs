// Stand-in for Unity's rendering types (Mesh, MeshFilter, Renderer, Material, Shader, Texture2D,
// Cubemap, Camera, Light, ...): they keep their data and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum CubemapFace { Unknown = -1, PositiveX = 0, NegativeX = 1, PositiveY = 2, NegativeY = 3, PositiveZ = 4, NegativeZ = 5 }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// Each array is stored and handed back as the same object, so writing into a returned
        /// array changes the mesh; Unity's getters return fresh copies and its setters copy the
        /// data in.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int vertexCount { get { return vertices.Length; } }

        internal Mesh Copy()
        {
            return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(), triangles = (int[])triangles.Clone(), uv = (Vector2[])uv.Clone(), colors = (Color[])colors.Clone() };
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            var verts = new List<Vector3>();
            var norms = new List<Vector3>();
            var uvs = new List<Vector2>();
            var tris = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                int offset = verts.Count;
                foreach (Vector3 v in ci.mesh.vertices)
                    verts.Add(ci.transform.MultiplyPoint(v));
                foreach (Vector3 n in ci.mesh.normals)
                    norms.Add(ci.transform.MultiplyVector(n).normalized);
                uvs.AddRange(ci.mesh.uv);
                foreach (int t in ci.mesh.triangles)
                    tris.Add(t + offset);
            }
            // colors is left as it was, so it may no longer match the new vertex count; Unity's
            // CombineMeshes combines vertex colours along with positions, normals and UVs.
            vertices = verts.ToArray();
            normals = norms.Count == verts.Count ? norms.ToArray() : new Vector3[0];
            uv = uvs.Count == verts.Count ? uvs.ToArray() : new Vector2[0];
            triangles = tris.ToArray();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        [NonSerialized] bool m_OwnMesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_OwnMesh = false; } }

        public Mesh mesh
        {
            get
            {
                if (!m_OwnMesh)
                {
                    m_Mesh = m_Mesh != null ? m_Mesh.Copy() : new Mesh();
                    m_OwnMesh = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_OwnMesh = true; }
        }
    }

    public class Renderer : Component
    {
        Material m_Material;
        [NonSerialized] bool m_OwnMaterial;

        /// <summary>Gives this renderer its own copy of the shared material, once, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material((Shader)null);
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_OwnMaterial = false; }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class TrailRenderer : Renderer
    {
        public float widthMultiplier { get; set; } = 1.0f;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        internal static readonly List<string> s_Names = new List<string>();

        /// <summary>The stand-in renderer has every shader: only a null or empty name finds nothing.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (!s_Shaders.TryGetValue(name, out Shader shader))
                s_Shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id))
            {
                s_Ids[name] = id = s_Names.Count;
                s_Names.Add(name);
            }
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> m_Values = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            m_Values = new Dictionary<string, Vector4>(source.m_Values);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return m_Offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
        /// <summary>
        /// Floats, colours and vectors share one store keyed by name, so a float set here reads
        /// back through GetColor or GetVector as (value, 0, 0, 0); Unity keeps float and vector
        /// properties apart.
        /// </summary>
        public void SetFloat(string name, float value) { m_Values[name] = new Vector4(value, 0, 0, 0); }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.s_Names[nameID], value); }
        public float GetFloat(string name) { return GetVector(name).x; }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public Color GetColor(string name) { return GetVector(name); }
        public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
        public Vector4 GetVector(string name) { return m_Values.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            m_Pixels = new Color[width * height];
        }

        public TextureFormat format { get; }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_Pixels.Length)
                throw new UnityException("SetPixels: the size of data to be filled was too small");
            m_Pixels = (Color[])colors.Clone();
        }

        /// <summary>Encodes the pixels, bottom row first as Unity stores them, as a real PNG.</summary>
        public byte[] EncodeToPNG()
        {
            int comp = format == TextureFormat.RGB24 ? 3 : 4;
            byte[] data = new byte[width * height * comp];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = m_Pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * comp;
                    data[i] = (byte)(Mathf.Clamp01(c.r) * 255 + 0.5f);
                    data[i + 1] = (byte)(Mathf.Clamp01(c.g) * 255 + 0.5f);
                    data[i + 2] = (byte)(Mathf.Clamp01(c.b) * 255 + 0.5f);
                    if (comp == 4)
                        data[i + 3] = (byte)(Mathf.Clamp01(c.a) * 255 + 0.5f);
                }
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, comp == 3 ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }

    public sealed class Cubemap : Texture
    {
        readonly Color[][] m_Faces = new Color[6][];

        public Cubemap(int width, TextureFormat format, bool mipChain)
        {
            this.width = height = width;
            for (int i = 0; i < 6; i++)
                m_Faces[i] = new Color[width * width];
        }

        public Color[] GetPixels(CubemapFace face) { return (Color[])m_Faces[(int)face].Clone(); }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        /// <summary>The stand-in draws nothing: the masked faces keep their pixels.</summary>
        public bool RenderToCubemap(Cubemap cubemap, int faceMask = 63)
        {
            return cubemap != null;
        }
    }


    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1.0f;
        public float range { get; set; } = 10.0f;
    }

    public sealed class Animator : Behaviour { }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    // The scripts only import this namespace; one of its types keeps it in existence.
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.PostProcessing
{
    /// <summary>Stand-in for the post-processing stack's GraphicsUtils.</summary>
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            // This stub always defers with Object.Destroy; the post-processing stack's own version
            // does so in play mode but destroys at once outside play mode in the editor.
            Object.Destroy(obj);
        }
    }
}
