// Stand-in for UnityEngine's built-in components and art assets: they keep what is set on them; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps whatever scripts set on animators, audio sources, particle systems, materials,
    /// renderers, cameras, lights and canvas parts, so that later reads return it, and gives
    /// defaults for anything never set. No time passes and nothing is drawn or played. StableHash
    /// gives Animator.StringToHash the same number for a name in every run. Shader.PropertyToID
    /// numbers property names in the order they are first asked for, and Material maps those
    /// numbers back to names, so its string and int overloads read and write one store.
    /// </summary>
    static class StableHash
    {
        // FNV-1a over UTF-8: the same id for the same name in every run.
        public static int Of(string s)
        {
            uint h = 2166136261;
            foreach (var b in Encoding.UTF8.GetBytes(s ?? "")) { h ^= b; h *= 16777619; }
            return unchecked((int)h);
        }
    }

    // ---------------- animation ----------------

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, string> states = new Dictionary<int, string>();
        [NonSerialized] readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        [field: SerializeField] public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>The state last asked for on layer 0 by Play or CrossFade (null before any).</summary>
        public string GetCurrentState(int layer) { return states.TryGetValue(layer, out var s) ? s : null; }

        public static int StringToHash(string name) { return StableHash.Of(name); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { states[layer < 0 ? 0 : layer] = stateName; }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { CrossFade(stateName, normalizedTransitionDuration, -1, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { CrossFade(stateName, normalizedTransitionDuration, layer, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { states[layer < 0 ? 0 : layer] = stateName; }

        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(int id) { return floats.TryGetValue(id, out var v) ? v : 0f; }

        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { return layerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f); }

        /// <summary>Steps the animation by hand; nothing is animated here.</summary>
        public void Update(float deltaTime) { }
    }

    // ---------------- audio ----------------

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        /// <summary>True from Play until Stop (clips have no real length here).</summary>
        [field: NonSerialized] public bool isPlaying { get; private set; }
        /// <summary>The clip last given to PlayOneShot, and how many one-shots were played.</summary>
        [field: NonSerialized] public AudioClip lastOneShot { get; private set; }
        [field: NonSerialized] public int oneShotCount { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; oneShotCount++; }
    }

    public class ParticleSystem : Component
    {
        [field: NonSerialized] public bool isPlaying { get; private set; }

        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = false; }
    }

    // ---------------- art assets ----------------

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        /// <summary>
        /// Only the size is kept and no pixel data is made, unlike Unity's constructor, which
        /// allocates the texture.
        /// </summary>
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public class Mesh : Object
    {
        public Mesh() { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        /// <summary>A stable id per property name (kept across Host.Reset, since scripts cache them in statics).</summary>
        public static int PropertyToID(string name)
        {
            if (ids.TryGetValue(name, out var id)) return id;
            id = ids.Count + 1;
            ids[name] = id;
            names[id] = name;
            return id;
        }
        internal static string NameOf(int id) { return names.TryGetValue(id, out var n) ? n : "#" + id; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            shader = source.shader;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
            foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        [NonSerialized] internal Renderer owner; // the renderer whose own copy this is

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }


        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.NameOf(nameID), value); }
        public Color GetColor(string name) { return props.TryGetValue(name, out var v) && v is Color c ? c : new Color(1f, 1f, 1f, 1f); }
        public Color GetColor(int nameID) { return GetColor(Shader.NameOf(nameID)); }

        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOf(nameID), value); }
        public float GetFloat(string name) { return props.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public float GetFloat(int nameID) { return GetFloat(Shader.NameOf(nameID)); }

        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.NameOf(nameID), value); }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out var v) ? v as Texture : null; }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.NameOf(nameID)); }

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public void SetTextureOffset(int nameID, Vector2 value) { SetTextureOffset(Shader.NameOf(nameID), value); }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out var v) ? v : new Vector2(0f, 0f); }
        public Vector2 GetTextureOffset(int nameID) { return GetTextureOffset(Shader.NameOf(nameID)); }
    }

    // ---------------- renderers ----------------

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }


        /// <summary>This renderer's own copy of its material, made on first use as Unity does
        /// (a blank material when it has none).</summary>
        public Material material
        {
            get
            {
                if (m_Material == null || m_Material.owner != this)
                {
                    m_Material = m_Material == null ? new Material() : new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_Material.owner = this;
                }
                return m_Material;
            }
            set { m_Material = value; if (value != null) value.owner = this; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Leaves the given mesh untouched, whereas Unity fills it with the renderer's current
        /// skinned pose.
        /// </summary>
        public void BakeMesh(Mesh mesh) { }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }
        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Length) positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Does nothing here because this stub keeps no trail points, whereas Unity removes every
        /// point of the trail.
        /// </summary>
        public void Clear() { }
    }

    public class MeshFilter : Component
    {
        [field: SerializeField] public Mesh mesh { get; set; }
    }

    // ---------------- camera and lights ----------------

    public class Camera : Behaviour
    {
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        [field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera, else null.</summary>
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (var c in Host.AllComponents<Camera>())
                {
                    if (!c || !c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (any == null) any = c;
                }
                // When no enabled camera is tagged MainCamera, this stub falls back to the first
                // enabled camera it saw, while Unity gives null in that case.
                return any;
            }
        }

        /// <summary>Perspective projection onto a Screen.width x Screen.height screen (pixels, origin bottom left; z = depth).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.InverseTransformPoint(position);
            var s = transform.lossyScale;
            p = new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
            float w = Screen.width, h = Screen.height;
            float tanHalf = MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
            float z = p.z == 0f ? 1e-6f : p.z;
            float x = (p.x / (z * tanHalf * (w / h)) + 1f) * 0.5f * w;
            float y = (p.y / (z * tanHalf) + 1f) * 0.5f * h;
            return new Vector3(x, y, p.z);
        }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        [field: SerializeField] public LightType type { get; set; } = LightType.Point;
        [field: SerializeField] public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        [field: SerializeField] public float intensity { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        static readonly Color defaultSky = new Color(0.212f, 0.227f, 0.259f, 1f);
        static RenderSettings() { Host.onReset += () => ambientSkyColor = defaultSky; }
        public static Color ambientSkyColor { get; set; } = defaultSky;
    }

    // ---------------- canvas ----------------

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp(value, 0f, 1f); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }

    public class CanvasRenderer : Component
    {
        [NonSerialized] float alpha = 1f;
        public void SetAlpha(float alpha) { this.alpha = alpha; }
        public float GetAlpha() { return alpha; }
    }

    public static class RectTransformUtility
    {
        /// <summary>The camera's screen point; without a camera (overlay canvas) the point's x and y.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            var p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }

    // ---------------- Android bridge ----------------

    /// <summary>Java objects exist only on an Android device: every call fails here.</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public T Call<T>(string methodName, params object[] args) { throw Unavailable(methodName); }
        public T GetStatic<T>(string fieldName) { throw Unavailable(fieldName); }
        protected Exception Unavailable(string member)
        {
            return new NotSupportedException("AndroidJavaObject " + className + "." + member + ": there is no Java VM outside Android");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
