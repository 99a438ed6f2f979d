// Stand-in for the Unity engine's rendering, audio and animation components. Nothing is drawn or
// heard here: each keeps the state the scripts set and read (colours, floats, offsets, clips played,
// particle clock, animator flags, animation states).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        static readonly List<string> propertyNames = new List<string>();
        static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();
        static readonly Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();

        internal static Shader Load(string name) => loaded.TryGetValue(name, out Shader s) ? s : loaded[name] = new Shader { name = name };
        /// <summary>Null when the host has not loaded a shader of that name.</summary>
        public static Shader Find(string name) => loaded.TryGetValue(name, out Shader s) ? s : null;
        public static int PropertyToID(string name)
        {
            if (!propertyNames.Contains(name)) propertyNames.Add(name);
            // IDs are list positions in first-seen order (0, 1, 2 and so on), while Unity's IDs
            // are opaque numbers.
            return propertyNames.IndexOf(name);
        }
        internal static string PropertyName(int id) => propertyNames[id];
        public static void SetGlobalFloat(string name, float value) => globalFloats[name] = value;
        public static void SetGlobalVector(string name, Vector4 value) => globalVectors[name] = value;
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0);
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetFloat(int nameID, float value) => floats[Shader.PropertyName(nameID)] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] bool instanced;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; instanced = false; }
        }
        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!instanced && shared != null)
                {
                    // The copy keeps the source's name, while Unity appends " (Instance)" to it.
                    shared = new Material(shared);
                    instanced = true;
                }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>An orthographic camera looking down +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The camera's rotation is ignored and the mapping is always orthographic, where a Unity
        /// camera can also be perspective.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(d.x / (2f * orthographicSize * aspect) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioClip : Object { }

    /// <summary>Records each clip it plays while not muted.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] readonly List<AudioClip> heard = new List<AudioClip>();
        public AudioClip clip;
        public bool mute;

        public IReadOnlyList<AudioClip> played => heard;
        public void PlayOneShot(AudioClip clip)
        {
            if (!mute && clip != null) heard.Add(clip);
        }
        public void Play() => PlayOneShot(clip);
    }

    public class AudioLowPassFilter : Behaviour { }

    /// <summary>Simulate advances its clock; it is alive until its duration has run.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public float time;

        public void Simulate(float t, bool withChildren, bool restart)
        {
            // withChildren is ignored, and IsAlive goes by time alone. Unity's IsAlive asks
            // whether particles remain or emission continues.
            if (restart) time = 0f;
            time += t;
        }
        public bool IsAlive() => time < duration;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public enum WrapMode { Once, Loop }

    public class AnimationState
    {
        public string name;
        public float length;
        public WrapMode wrapMode;
        public float normalizedTime;
        public float weight;
        public bool enabled;
    }

    public class Animation : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;
        /// <summary>Host side: the clips an animation asset would hold.</summary>
        public void AddClip(string name, float length, WrapMode wrapMode) => states[name] = new AnimationState { name = name, length = length, wrapMode = wrapMode };
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Shadow : Behaviour
    {
        public Color effectColor;
    }

    public class Outline : Shadow { }
}
