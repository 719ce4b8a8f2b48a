// A stand-in of Unity's engine, written for this project: rendering, UI, text, sound, animation
// and navigation as plain state that the scripts set and read; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color = Color.white;

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// In this stub, material is a plain field that starts null and is shared by whoever
        /// assigns it, unlike Unity, where Renderer.material makes and returns a copy for each
        /// renderer.
        /// </summary>
        public Material material;
        public Rendering.ShadowCastingMode shadowCastingMode;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The field of view is fixed at 60 in this stub, unlike Unity, where Camera.fieldOfView
        /// can be set.
        /// </summary>
        const float fieldOfView = 60;

        // A ray from the camera through a point of a 1920 x 1080 screen.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            // The screen is assumed to be 1920 by 1080 here, unlike Unity, which uses the camera's
            // real pixel size.
            var direction = new Vector3((position.x / 1920f * 2 - 1) * tan * 16f / 9f, (position.y / 1080f * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public class Canvas : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        float clampedVolume = 1;
        public float volume { get => clampedVolume; set => clampedVolume = Mathf.Clamp01(value); }
        public bool loop;
        public bool isPlaying { get; private set; }

        // Host side: every clip played with PlayOneShot, in order.
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>
        /// In this stub, isPlaying stays true until Pause or Stop is called, unlike Unity, where it
        /// turns false once a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    // The controller in its plainest form: setting a bool true plays that bool's clip.
    public class Animator : ClipPlayer
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly Dictionary<string, AnimationClip> clipWhenTrue = new Dictionary<string, AnimationClip>();
        public float speed = 1;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value && clipWhenTrue.TryGetValue(name, out AnimationClip clip)) Begin(clip);
        }
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool loop;
        readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) => events.Add(evt);
        internal IEnumerable<AnimationEvent> Events => events;
    }

    // Stand-in only, what Animation and Animator share: one clip plays at a time and sends its
    // events' messages when the frame reaches them.
    public abstract class ClipPlayer : Behaviour
    {
        private protected AnimationClip playing;
        private protected float time;

        private protected void Begin(AnimationClip clip)
        {
            playing = clip;
            time = -1e-6f;
        }

        internal void Advance(float deltaTime)
        {
            if (playing == null || !enabled) return;
            AnimationClip current = playing;
            float from = time, to = time + deltaTime;
            time = to;
            foreach (AnimationEvent evt in current.Events.Where(e => e.time > from && e.time <= to).ToList())
            {
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) Engine.Send(mb, evt.functionName, evt.stringParameter);
                if (playing != current || destroyed) return;
            }
            if (to < current.length) return;
            if (current.loop) time = -1e-6f;
            else playing = null;
        }
    }

    // Plays named clips.
    public class Animation : ClipPlayer
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        readonly List<AnimationClip> clips = new List<AnimationClip>();

        public bool isPlaying => playing != null;
        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            clips.Add(clip);
        }

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string animation)
        {
            AnimationClip found = clips.FirstOrDefault(c => c.name == animation) ?? (clip?.name == animation ? clip : null);
            if (found == null) return false;
            if (found != playing) Begin(found);
            return true;
        }

        public void Rewind() => time = -1e-6f;
        public void Stop() => playing = null;

        internal override void EngineAwake()
        {
            if (playAutomatically && clip != null) Play(clip.name);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeParameter<T>
    {
        public bool overrideState;
        public T value;
    }

    public class ClampedFloatParameter : VolumeParameter<float> { }

    public class VolumeProfile : ScriptableObject
    {
        readonly List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>() where T : VolumeComponent
        {
            T component = CreateInstance<T>();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public enum DepthOfFieldMode { Off, Gaussian, Bokeh }

    public class DepthOfFieldModeParameter : VolumeParameter<DepthOfFieldMode> { }

    public sealed class DepthOfField : VolumeComponent
    {
        public DepthOfFieldModeParameter mode = new DepthOfFieldModeParameter();
        public ClampedFloatParameter focalLength = new ClampedFloatParameter();
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour { }
}

namespace UnityEngine.AI
{
    // Walks straight at its speed toward its destination and stops at stoppingDistance.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 destination { get; private set; }
        bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            // This stub always returns true and never plans a path, unlike Unity, which routes the
            // agent over the NavMesh.
            return true;
        }

        internal void Move(float deltaTime)
        {
            if (!hasPath || !enabled) return;
            Vector3 position = transform.position;
            var goal = new Vector3(destination.x, position.y, destination.z);
            float remaining = Vector3.Distance(position, goal) - stoppingDistance;
            if (remaining <= 0) return;
            transform.position = Vector3.MoveTowards(position, goal, Math.Min(speed * deltaTime, remaining));
        }
    }
}
