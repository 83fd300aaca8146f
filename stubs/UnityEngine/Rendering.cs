// Stand-in for the Unity engine's rendering, audio and effect components: Camera (a perspective projection on
// the 1080×1920 screen), renderers, materials, meshes, lights, particle systems, audio sources, sprites, text
// meshes, textures and Matrix4x4. Nothing is drawn or heard: each holds the values the game sets, and what the
// game reads back (projections, bounds, playing state) is computed from them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        public Camera() { cameras.Add(this); }
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);

        /// <summary>The first enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { cameras.RemoveAll(c => c.destroyed); return cameras.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        // Half the view's height and width at depth 1.
        float HalfHeight => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float HalfWidth => HalfHeight * Screen.width / Screen.height;

        /// <summary>x, y in 0..1 across the view, z the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(0.5f + 0.5f * v.x / (v.z * HalfWidth), 0.5f + 0.5f * v.y / (v.z * HalfHeight), v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) =>
            transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * HalfWidth * v.z, (v.y - 0.5f) * 2f * HalfHeight * v.z, v.z);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { } }
    public class Sprite : Object { public Texture2D texture { get; set; } }
    public class Font : Object { }

    /// <summary>Shader properties by name; color is "_Color".</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { name = source.name; properties = new Dictionary<string, object>(source.properties); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string property, Color value) => properties[property] = value;
        public Color GetColor(string property) => properties.TryGetValue(property, out var v) ? (Color)v : Color.white;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public void SetTexture(string property, Texture value) => properties[property] = value;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced;
        [NonSerialized] MaterialPropertyBlock block;
        public bool enabled { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instanced = false; } }
        public Material sharedMaterial { get => shared.FirstOrDefault(); set => sharedMaterials = new[] { value }.Concat(shared.Skip(1)).ToArray(); }
        /// <summary>This renderer's own copies of its materials, made on first use as Unity does.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }
        public Material material => materials.FirstOrDefault();

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = new MaterialPropertyBlock();
            foreach (var p in properties.properties) block.properties[p.Key] = p.Value;
        }

        /// <summary>World axis-aligned box around the MeshFilter's mesh, else around a unit cube at the transform.</summary>
        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                var local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Vector3 min = local.min, max = local.max;
                var b = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
                return b;
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    /// <summary>No trail points are kept: nothing moves a trail here but the transform.</summary>
    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public void Clear() { }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        /// <summary>Setting the triangles recomputes the bounds, as Unity does.</summary>
        public int[] triangles { get => (int[])tris.Clone(); set { tris = (int[])value.Clone(); RecalculateBounds(); } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            var b = new Bounds(verts.Length > 0 ? verts[0] : Vector3.zero, Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>Each vertex's normal is the normalized sum of its triangles' area-weighted normals.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                var f = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
                n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
        /// <summary>Tangents only feed normal-mapped shading, which nothing here does.</summary>
        public void RecalculateTangents() { }
    }
    public class MeshFilter : Component { public Mesh sharedMesh { get; set; } }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float spotAngle { get; set; } = 30f;
    }

    public enum ParticleSystemGradientMode { Color, Gradient }

    /// <summary>Particles are not simulated: the system is playing from Play until Stop, or until its duration
    /// ends when it does not loop. The modules are views onto the system, as in Unity.</summary>
    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color;
            public Gradient gradient;
        }
        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve { constant = value };
        }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float radius { get => ps.radius; set => ps.radius = value; }
        }

        MinMaxGradient startColor = new MinMaxGradient { color = Color.white };
        MinMaxCurve startSize = 1f;
        float duration = 5f, radius = 1f;
        bool loop = true;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public bool isPlaying => playing && gameObject.activeInHierarchy && (loop || Time.time - startedAt < duration);
        public void Play() { if (!isPlaying) { playing = true; startedAt = Time.time; } }
        public void Stop() => playing = false;
        /// <summary>Emitted particles are not simulated and do not start the system.</summary>
        public void Emit(int count) { }
    }

    public enum AudioRolloffMode { Logarithmic, Linear }

    /// <summary>The clip's length is its play time; the stand-in sets it (there are no samples).</summary>
    public class AudioClip : Object { public float length { get; set; } }

    /// <summary>Nothing is heard: a clip "plays" for its length at the source's pitch (in real time), or on and on when looping.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt, oneShotsEnd;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }

        float Played => (Time.unscaledTime - startedAt) * Mathf.Abs(pitch);
        float Length => clip == null ? 0f : clip.length;
        public bool isPlaying => (playing && (loop || Played < Length) || Time.unscaledTime < oneShotsEnd) && isActiveAndEnabled;
        /// <summary>The play position of the clip in seconds.</summary>
        public float time => playing && Length > 0f && (loop || Played < Length) ? Played % Length : 0f;
        public void Play() { playing = true; startedAt = Time.unscaledTime; }
        public void Stop() { playing = false; oneShotsEnd = 0f; }
        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            oneShotsEnd = Mathf.Max(oneShotsEnd, Time.unscaledTime + clip.length / Mathf.Abs(pitch));
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public struct Matrix4x4
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
        public float this[int row, int column]
        {
            get => column switch { 0 => Col(row, m00, m10, m20, m30), 1 => Col(row, m01, m11, m21, m31), 2 => Col(row, m02, m12, m22, m32), _ => Col(row, m03, m13, m23, m33) };
            set
            {
                switch (row * 4 + column)
                {
                    case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
                    case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
                    case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
                    case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; default: m33 = value; break;
                }
            }
        }
        static float Col(int row, float a, float b, float c, float d) => row == 0 ? a : row == 1 ? b : row == 2 ? c : d;
        public Vector4 GetRow(int i) => new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]);
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
            return m;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
