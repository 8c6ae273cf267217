// Stand-in for the Unity engine (camera, light, rendering, sound): written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Cameras map screen points to rays and back, renderers copy their first material on demand,
    /// and sounds only set a playing flag.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The fixed screen the stand-in projects onto.</summary>
        public const float ScreenWidth = 1920, ScreenHeight = 1080;
        /// <summary>
        /// A new camera starts orthographic here, whereas Unity's default camera is perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5, fieldOfView = 60;

        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        float HalfHeight(float depth) => orthographic ? orthographicSize : depth * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        /// <summary>
        /// Rays start at the camera position rather than on the near clip plane as in Unity, and
        /// p.z is ignored.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float vx = p.x / ScreenWidth * 2 - 1, vy = p.y / ScreenHeight * 2 - 1, h = HalfHeight(1), w = h * ScreenWidth / ScreenHeight;
            var t = transform;
            return orthographic
                ? new Ray(t.position + t.right * (vx * w) + t.up * (vy * h), t.forward)
                : new Ray(t.position, t.forward + t.right * (vx * w) + t.up * (vy * h));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var t = transform;
            var d = p - t.position;
            float z = Vector3.Dot(d, t.forward), h = HalfHeight(z), w = h * ScreenWidth / ScreenHeight;
            return new Vector3((Vector3.Dot(d, t.right) / w + 1) / 2 * ScreenWidth, (Vector3.Dot(d, t.up) / h + 1) / 2 * ScreenHeight, z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class Shader : Object
    {
        static readonly HashSet<string> names = new HashSet<string> { "Standard" };
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>Host: makes a shader name findable, as an asset that carries it would.</summary>
        public static void Register(string name) => names.Add(name);
        public static Shader Find(string name) => names.Contains(name) ? new Shader { name = name } : null;
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        Dictionary<int, object> values = new Dictionary<int, object>();
        HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<int, object>(source.values);
            keywords = new HashSet<string>(source.keywords);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => values.TryGetValue(Shader.PropertyToID(name), out var v) ? (Color)v : Color.white;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => values[id] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => values.TryGetValue(id, out var v) ? (float)v : 0;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[1];
        bool instanced;

        public Material sharedMaterial { get => sharedMaterials[0]; set { sharedMaterials[0] = value; instanced = false; } }
        public Material material
        {
            get
            {
                // Only the first material is copied, unlike Unity, which instances every shared
                // material.
                if (!instanced) sharedMaterials[0] = new Material(sharedMaterials[0] ?? new Material(Shader.Find("Standard")));
                instanced = true;
                return sharedMaterials[0];
            }
            set { sharedMaterials[0] = value; instanced = true; }
        }

        internal override void OnCloned() => instanced = false;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays, and isPlaying stays true until Stop, even where Unity would end a clip
        /// that does not loop.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
