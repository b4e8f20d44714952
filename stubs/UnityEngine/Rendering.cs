// Stand-in for Unity's rendering, audio, animation and asset types: plain state that scripts can read back, no output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public partial class Shader : Object { }

    public partial class Texture : Object
    {
        public float mipMapBias { get; set; }
    }

    public partial class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored in this stub, unlike Unity, which allocates a texture of
        /// that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public partial class Sprite : Object { }

    public partial class AudioClip : Object { }

    public partial class TextAsset : Object
    {
        string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }
        public override string ToString() => m_Text;
    }

    public partial class Material : Object
    {
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader) { }
        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }

        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out Texture t) ? t : null;
        /// <summary>
        /// The value is discarded in this stub, whereas Unity stores it on the material.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color c) ? c : Color.white;
    }

    // `material`/`materials` give this renderer its own copies on first use (like Unity); shared ones stay as they are.
    public partial class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        [NonSerialized] bool[] m_Owned;

        /// <summary>
        /// Always true in this stub, unlike Unity, where it reflects whether any camera renders the
        /// object.
        /// </summary>
        public bool isVisible => true;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; Own(0, false); }
        }
        public Material material => m_Materials.Length > 0 ? Instance(0) : null;
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
        }

        Material Instance(int i)
        {
            if (m_Owned == null || m_Owned.Length != m_Materials.Length || !m_Owned[i])
            {
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                Own(i, true);
            }
            return m_Materials[i];
        }
        void Own(int i, bool owned)
        {
            if (m_Owned == null || m_Owned.Length != m_Materials.Length)
            {
                bool[] o = new bool[m_Materials.Length];
                if (m_Owned != null) Array.Copy(m_Owned, o, Math.Min(m_Owned.Length, o.Length));
                m_Owned = o;
            }
            m_Owned[i] = owned;
        }
    }

    public partial class Light : Behaviour
    {
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] Color m_Color = Color.white;
        public float intensity { get => m_Intensity; set => m_Intensity = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public partial class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
    }

    public partial class CanvasGroup : Component
    {
        [SerializeField] float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
    }

    // Counts emitted particles (each lives for its lifetime) up to maxParticles.
    public partial class ParticleSystem : Component
    {
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] float m_StartSize = 1f;
        [NonSerialized] List<float> m_Deaths = new List<float>();

        public int maxParticles => m_MaxParticles;
        public float startSize => m_StartSize;
        public int particleCount
        {
            get
            {
                float now = Time.time;
                m_Deaths.RemoveAll(d => d <= now);
                return m_Deaths.Count;
            }
        }

        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
        {
            if (particleCount < m_MaxParticles) m_Deaths.Add(Time.time + lifetime);
        }
    }

    public enum QueueMode { CompleteOthers = 0 }

    public partial class AnimationState
    {
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    // States persist per clip name.
    public partial class Animation : Behaviour
    {
        [NonSerialized] Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!m_States.TryGetValue(name, out AnimationState s)) m_States[name] = s = new AnimationState();
                return s;
            }
        }

        /// <summary>
        /// Always returns true and only rewinds the state, unlike Unity, which returns false when
        /// no clip has that name.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            s.time = 0;
            return true;
        }
        /// <summary>
        /// Starts the clip at once in this stub, where Unity would wait for the playing clips to
        /// finish.
        /// </summary>
        public AnimationState PlayQueued(string animation)
        {
            Play(animation);
            return this[animation];
        }
        /// <summary>
        /// fadeLength and queue are ignored, and no crossfade happens.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation);
    }

    public partial class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_MinDistance = 1f;
        [SerializeField] bool m_PlayOnAwake = true;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float minDistance { get => m_MinDistance; set => m_MinDistance = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        /// <summary>
        /// No sound plays in this stub, unlike Unity.
        /// </summary>
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public static partial class QualitySettings
    {
        static int s_Level = 3;
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = index;
    }

    public static partial class Profiler
    {
        public static int maxNumberOfSamplesPerFrame { get; set; }
    }
}
