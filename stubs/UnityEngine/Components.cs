// Stand-in for Unity's engine components (physics body, camera, animator, audio, particles, renderers,
// canvas), written for this project. Drawing and sound are plain state; physics integrates, the camera
// projects, and an animator's clip ends in its animation event.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color GetColor(string name) { return colors.TryGetValue(name, out var c) ? c : Color.white; }
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Rigidbody : Component
    {
        Vector3 force;
        public Vector3 velocity { get; set; }
        public float drag { get; set; }
        public float mass { get; set; } = 1f;
        public float sleepThreshold { get; set; } = 0.005f;
        public void AddForce(Vector3 f) { force = force + f; }

        /// <summary>
        /// No gravity or collisions act on the body here, unlike Unity, where a body falls under
        /// gravity by default.
        /// </summary>
        internal void Integrate(float dt)
        {
            velocity = velocity + force * (dt / (mass > 0f ? mass : 1f));
            force = Vector3.zero;
            velocity = velocity * Mathf.Clamp01(1f - drag * dt);
            transform.position = transform.position + velocity * dt;
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        float Focal { get { return pixelHeight / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(pixelWidth / 2f + local.x * Focal / z, pixelHeight / 2f + local.y * Focal / z, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            var local = new Vector3((position.x - 0.5f) * pixelWidth * z / Focal, (position.y - 0.5f) * pixelHeight * z / Focal, z);
            return transform.position + transform.rotation * local;
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
        internal string trigger, eventName;
    }

    public class RuntimeAnimatorController : Object
    {
        internal List<AnimationClip> clips;
        public AnimationClip[] animationClips { get { return clips.ToArray(); } }
    }

    public class Animator : Behaviour
    {
        internal List<AnimationClip> clips = new List<AnimationClip>();
        [System.NonSerialized] internal AnimationClip playing;
        [System.NonSerialized] float elapsed;
        [System.NonSerialized] bool wasLive;

        public bool isInitialized { get { return gameObject.activeInHierarchy; } }
        public RuntimeAnimatorController runtimeAnimatorController { get { return new RuntimeAnimatorController { clips = clips }; } }
        /// <summary>
        /// An unknown trigger name is silently ignored here; Unity's Animator logs a warning that
        /// the parameter does not exist.
        /// </summary>
        public void SetTrigger(string name) { Play(clips.FirstOrDefault(c => c.trigger == name)); }
        public void Rebind() { Play(clips.FirstOrDefault(c => c.trigger == null)); }

        void Play(AnimationClip clip) { if (clip != null) { playing = clip; elapsed = 0f; } }

        internal void Tick(float dt)
        {
            if (!enabled || !gameObject.activeInHierarchy) { wasLive = false; return; }
            if (!wasLive) { wasLive = true; Rebind(); }
            if (playing == null) return;
            elapsed += dt;
            if (elapsed < playing.length) return;
            var ended = playing;
            playing = null;
            if (!string.IsNullOrEmpty(ended.eventName)) Engine.SendMessage(gameObject, ended.eventName);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>A source stops by itself once its clip has played through, unless it loops (without a clip: when stopped).</summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// Pitch is ignored, so a clip counts as playing for its full length; in Unity a higher
        /// pitch plays it through sooner.
        /// </summary>
        public bool isPlaying { get { return playing && (loop || clip == null || Time.time - startedAt < clip.length); } }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
    }

    public enum ParticleSystemSimulationSpace { Local, World }

    public class ParticleSystem : Component
    {
        public struct Particle { public Vector3 position { get; set; } public Vector3 velocity { get; set; } }
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float value) { return new MinMaxCurve { constant = value }; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
            public MinMaxCurve rate { get { return system.rate; } set { system.rate = value; } }
        }

        internal bool emitting = true;
        internal MinMaxCurve rate;
        /// <summary>
        /// Particles are never emitted or moved here: the array changes only through SetParticles,
        /// whereas Unity's system spawns and simulates them every frame.
        /// </summary>
        Particle[] particles = new Particle[0];

        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public int particleCount { get { return particles.Length; } }
        public int maxParticles { get; set; } = 1000;
        public float startSpeed { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public int GetParticles(Particle[] buffer)
        {
            int n = Mathf.Min(buffer.Length, particles.Length);
            System.Array.Copy(particles, buffer, n);
            return n;
        }
        public void SetParticles(Particle[] buffer, int size) { particles = buffer.Take(size).ToArray(); }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class Light : Behaviour { }
    public class Collider : Component { }
    public class Skybox : Behaviour { public Material material { get; set; } }

    public struct RaycastHit { public Collider collider { get { return null; } } }

    public static class Physics
    {
        /// <summary>No colliders exist in the stand-in, so nothing is ever hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "SmallObject", "Player" };
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var name in layerNames) { int i = layers.IndexOf(name); if (i >= 0) mask |= 1 << i; }
            return mask;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class CanvasGroup : Component { public float alpha { get; set; } = 1f; }
}
