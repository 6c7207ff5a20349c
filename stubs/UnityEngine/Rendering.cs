// Stand-in for the Unity engine: cameras, renderers, meshes, materials, shaders, textures, fonts,
// lights, particles and render settings. Nothing is drawn: each object keeps what is set on it; the
// camera's projection between world and screen is computed.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1 }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        // The enabled camera tagged MainCamera, if any.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.s_gameObjects)
                {
                    if (go.m_destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // Half the view's width and height at distance 1 (perspective) or in world units (orthographic).
        Vector2 HalfExtent
        {
            get
            {
                float aspect = Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
                float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
                return new Vector2(h * aspect, h);
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 e = HalfExtent;
            float scale = orthographic || v.z == 0f ? 1f : v.z;
            return new Vector3((v.x / (e.x * scale) + 1f) / 2f * Screen.width, (v.y / (e.y * scale) + 1f) / 2f * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 e = HalfExtent;
            float scale = orthographic ? 1f : position.z;
            Vector3 v = new Vector3((position.x / Screen.width * 2f - 1f) * e.x * scale, (position.y / Screen.height * 2f - 1f) * e.y * scale, position.z);
            return transform.position + transform.rotation * v;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }

    public class Renderer : Component
    {
        Material m_material;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public int lightmapIndex { get; set; } = -1;
        public Material sharedMaterial { get; set; }

        // This renderer's own copy of its shared material.
        public Material material
        {
            get
            {
                if (m_material == null && sharedMaterial != null) sharedMaterial = m_material = new Material(sharedMaterial);
                return m_material;
            }
            set { sharedMaterial = m_material = value; }
        }

        // No mesh is drawn: the bounds are the point where the object stands.
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get; set; }
        public Material[] sharedMaterials { get; set; } = new Material[0];
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        Color m_startColor, m_endColor;
        float m_startWidth, m_endWidth;

        public bool useWorldSpace { get; set; } = true;

        public void SetVertexCount(int count) { Array.Resize(ref m_positions, count); }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public void SetColors(Color start, Color end) { m_startColor = start; m_endColor = end; }
        public void SetWidth(float start, float end) { m_startWidth = start; m_endWidth = end; }
    }

    public class TrailRenderer : Renderer
    {
        public bool autodestruct { get; set; }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public float startSize { get; set; }
            public Vector3 position { get; set; }
        }

        Particle[] m_particles = new Particle[0];

        public float startSize { get; set; } = 1f;
        public int maxParticles { get; set; } = 1000;
        public bool playOnAwake { get; set; } = true;
        bool m_playing;

        public void Play(bool withChildren = true) { m_playing = true; }
        public void Pause(bool withChildren = true) { m_playing = false; }
        public void Stop(bool withChildren = true) { m_playing = false; }
        public void Clear(bool withChildren = true) { m_particles = new Particle[0]; }

        // Nothing is emitted headless: the particles are those last set.
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_particles.Length);
            Array.Copy(m_particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_particles = new Particle[Math.Min(size, maxParticles)];
            Array.Copy(particles, m_particles, m_particles.Length);
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;

        public Mesh sharedMesh { get; set; }

        // This filter's own mesh (a copy of the shared one, or a new one).
        public Mesh mesh
        {
            get
            {
                if (m_mesh == null) sharedMesh = m_mesh = sharedMesh != null ? Instantiate(sharedMesh) : new Mesh();
                return m_mesh;
            }
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        // The engine's shaders all exist by name; nothing is compiled.
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_ids.TryGetValue(name, out id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }

        internal static string IdName(int id)
        {
            foreach (KeyValuePair<string, int> p in s_ids)
                if (p.Value == id) return p.Key;
            return "#" + id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture
        {
            get { object t; return m_props.TryGetValue("_MainTex", out t) ? (Texture)t : null; }
        }

        public bool HasProperty(string name) { return m_props.ContainsKey(name); }
        public void SetColor(string name, Color value) { m_props[name] = value; }
        public Color GetColor(string name) { object c; return m_props.TryGetValue(name, out c) && c is Color ? (Color)c : Color.black; }
        public void SetFloat(string name, float value) { m_props[name] = value; }
        public void SetFloat(int nameID, float value) { m_props[Shader.IdName(nameID)] = value; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<string, object> p in mat.m_props) m_props[p.Key] = p.Value;
        }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            base.width = width;
            base.height = height;
            m_pixels = new Color32[width * height];
        }

        // Nothing is rendered headless: the pixels read from the screen are black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                    m_pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }

        public void Apply() { }

        // The pixels as a PNG file (8-bit RGB), rows from the top.
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = m_pixels[y * width + x];
                        z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b);
                    }
                }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8; // bit depth
            header[9] = 2; // colour type RGB
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class Font : Object
    {
        // Glyphs are not rasterised headless.
        public void RequestCharactersInTexture(string characters) { }
    }

    public class GUIStyle { }

    public enum LightShadows { None = 0, Hard = 1 }

    public class Light : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
    }

    public class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }

    public enum LightmapsMode { }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; }
    }

    public enum ShadowQuality { Low = 0, Medium = 1, High = 2 }

    public enum FogMode { ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
        public static float flareStrength { get; set; } = 1f;
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float haloStrength { get; set; } = 0.5f;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public struct LayerMask
    {
        int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    public enum PrimitiveType { Sphere = 0, Cube = 3 }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
}
