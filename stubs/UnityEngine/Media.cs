// Stand-in for the Unity engine's assets and media components: textures, sprites, materials,
// renderers, lights, cameras, canvases and particle systems (flags and values only), audio that
// plays and stops by its clip's length, and Animation with an AnimationState per clip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        /// <summary>
        /// The name is ignored and the texture always becomes mainTexture, unlike Unity, which sets
        /// the property of that name.
        /// </summary>
        public void SetTexture(string name, Texture value) { mainTexture = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_Material = new Material();
        [NonSerialized] bool m_Instanced;

        /// <summary>The renderer's own copy of its material, made on first use, as in the engine.</summary>
        public Material material
        {
            get { if (!m_Instanced) { m_Material = Instantiate(m_Material); m_Instanced = true; } return m_Material; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class Light : Behaviour { }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float nx = (position.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height;
            float ny = (position.y / Screen.height * 2 - 1) * h;
            // The ray starts at the camera's position in this stub, unlike Unity, where it starts
            // on the near clipping plane.
            return new Ray(transform.position, transform.rotation * new Vector3(nx, ny, 1));
        }
    }

    // ---- audio ----------------------------------------------------------------------------------
    public class AudioClip : Object
    {
        /// <summary>
        /// A clip lasts 1 second unless m_Length is set, unlike Unity, where the length comes from
        /// the audio data.
        /// </summary>
        public float m_Length = 1f;
        public float length { get { return m_Length; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour, IEngineTick
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        [NonSerialized] float m_Left;
        [NonSerialized] bool m_Playing;
        /// <summary>Every clip this source has played, for the host and the tests.</summary>
        [NonSerialized] public readonly List<string> Played = new List<string>();

        public bool isPlaying { get { return m_Playing; } }
        public void Play()
        {
            m_Playing = true;
            m_Left = clip != null ? clip.length : 0f;
            if (clip != null) Played.Add(clip.name);
        }
        public void Stop() { m_Playing = false; }

        internal override void OnEngineEnable() { if (playOnAwake && enabled && clip != null && !m_Playing) Play(); }
        internal override void OnEngineDisable() { m_Playing = false; }
        void IEngineTick.Tick(float dt)
        {
            if (!m_Playing) return;
            m_Left -= dt * Math.Abs(pitch);
            if (m_Left <= 0) m_Playing = false;
        }
    }

    // ---- animation ------------------------------------------------------------------------------
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float m_Length = 1f;
        public float length { get { return m_Length; } }
        public WrapMode wrapMode;
    }

    [Serializable]
    public class AnimationState : TrackedReference
    {
        internal AnimationClip m_Clip;
        internal string m_Name;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        public bool enabled;
        public AnimationClip clip { get { return m_Clip; } }
        public string name { get { return m_Name; } }
        public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
    }

    public class Animation : Behaviour, IEngineTick
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        internal List<AnimationState> m_States = new List<AnimationState>();
        [NonSerialized] readonly List<string> m_Queued = new List<string>();
        /// <summary>Every clip this component was told to play, for the host and the tests.</summary>
        [NonSerialized] public readonly List<string> Played = new List<string>();

        public AnimationState this[string name]
        {
            get { return m_States.Find(s => s.m_Name == name); }
        }

        public void AddClip(AnimationClip c, string newName)
        {
            if (this[newName] != null) return;
            m_States.Add(new AnimationState { m_Clip = c, m_Name = newName, wrapMode = c != null ? c.wrapMode : WrapMode.Default });
        }

        public bool isPlaying { get { return m_States.Exists(s => s.enabled); } }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in m_States) if (o != s) o.enabled = false;
            s.enabled = true;
            s.time = 0;
            m_Queued.Clear();
            Played.Add(animation);
            return true;
        }
        /// <summary>
        /// No blend happens: both overloads just call Play and fadeLength is ignored, unlike Unity,
        /// which fades the clip in over time.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public AnimationState CrossFadeQueued(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            if (isPlaying) m_Queued.Add(animation); else Play(animation);
            return s;
        }
        public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0; } m_Queued.Clear(); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }

        internal override void OnEngineEnable()
        {
            if (clip != null && this[clip.name] == null) AddClip(clip, clip.name);
            if (enabled && clip != null && !isPlaying) Play(clip.name);
        }

        void IEngineTick.Tick(float dt)
        {
            foreach (AnimationState s in m_States)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) continue;
                if (s.time >= s.length || s.time < 0)
                {
                    s.enabled = false;
                    s.time = 0;
                    // The next queued clip starts; the ones queued after it stay queued.
                    if (m_Queued.Count > 0) { string next = m_Queued[0]; m_Queued.RemoveAt(0); string[] rest = m_Queued.ToArray(); Play(next); m_Queued.AddRange(rest); return; }
                }
            }
        }
    }
}
