// Stand-in for Unity's rendering, animation, audio and 2D physics types: they keep their state; animators send their clips' events; audio and animation print what would be heard or seen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public enum TextureFormat
    {
        ARGB32
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        // nothing is rendered here, so there are no screen pixels to read
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// Does nothing in this stub; Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the given name, unlike Unity, which gives null when no
        /// shader of that name is included in the build.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<string, object> m_values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetVector(string name, Vector4 value) { m_values[name] = value; }
        public void SetTexture(string name, Texture value) { m_values[name] = value; }
        public Texture GetTexture(string name) { object v; return m_values.TryGetValue(name, out v) ? (Texture)v : null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material sharedMaterial;

        /// <summary>
        /// Gives and sets the shared material itself, unlike Unity, whose getter makes a copy for
        /// this renderer; a change made through it here reaches every renderer sharing that
        /// material.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float startDelay;
        [NonSerialized] bool m_playing;

        public bool isPlaying { get { return m_playing; } }
        /// <summary>
        /// Only flips the flag; unlike Unity, no particles are emitted or simulated.
        /// </summary>
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] AnimationClip m_clip;
        [NonSerialized] float m_time;
        [NonSerialized] int m_nextEvent;

        public void Play(string stateName)
        {
            if (!gameObject.isAsset)
            {
                EngineHost.Log("anim " + name + ": " + stateName);
            }
            m_clip = runtimeAnimatorController ? runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == stateName) : null;
            m_time = 0;
            m_nextEvent = 0;
        }

        public void SetTrigger(string trigger)
        {
            // Only logs; unlike Unity, no trigger parameter is set, so no state changes.
            EngineHost.Log("anim " + name + ": trigger " + trigger);
        }

        internal void Tick(float deltaTime)
        {
            AnimationClip clip = m_clip;
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            m_time += deltaTime;
            while (m_clip == clip && m_nextEvent < clip.events.Length && clip.events[m_nextEvent].time <= m_time + 1e-4f)
            {
                AnimationEvent e = clip.events[m_nextEvent++];
                gameObject.SendMessage(e.functionName, e.stringParameter);
            }
            // The clip is dropped once its length is reached, so a clip that would loop in Unity
            // plays once here and each of its events fires once.
            if (m_clip == clip && m_time >= clip.length)
            {
                m_clip = null;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public static class AudioListener
    {
        internal static float s_volume = 1;

        public static float volume
        {
            get { return s_volume; }
            set
            {
                s_volume = value;
                EngineHost.Log("listener volume " + value);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        [NonSerialized] float m_startTime = -1;

        public bool isPlaying { get { return m_startTime >= 0 && (loop || clip != null && Time.time - m_startTime < clip.length); } }

        string Describe(AudioClip c, float v)
        {
            return (c ? c.name : "(none)") + (v * AudioListener.volume == 0 ? " (volume 0)" : "");
        }

        public void Play()
        {
            m_startTime = Time.time;
            EngineHost.Log("music " + Describe(clip, volume) + (loop ? " looped" : ""));
        }

        public void PlayOneShot(AudioClip c, float volumeScale = 1)
        {
            EngineHost.Log("sound " + Describe(c, volume * volumeScale));
        }

        public void Stop()
        {
            if (isPlaying)
            {
                EngineHost.Log("music stopped " + (clip ? clip.name : "(none)"));
            }
            m_startTime = -1;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return transform.lossyScale.x != 0 && transform.lossyScale.y != 0 && Mathf.Abs(local.x - offset.x) <= size.x / 2 && Mathf.Abs(local.y - offset.y) <= size.y / 2;
        }
    }

    public class EdgeCollider2D : Collider2D { }

    public static class Physics2D
    {
        // enabled colliders of active objects under the point, nearest to the camera first
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return EngineHost.Components<Collider2D>()
                .Where(c => c.enabled && c.OverlapPoint(point))
                .Select((c, i) => new { c, i })
                .OrderBy(x => x.c.transform.position.z).ThenByDescending(x => x.i)
                .Select(x => x.c).ToArray();
        }
    }
}
