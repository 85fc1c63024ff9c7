// Stand-in for the engine's audio, video, particle and animation-clip components. Players keep their
// play state only (nothing is heard or decoded); a clip applies its curves to the objects it animates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, panStereo, spatialBlend, reverbZoneMix = 1f, dopplerLevel = 1f, spread, minDistance = 1f, maxDistance = 500f;
        public bool loop, mute, bypassEffects, bypassReverbZones, playOnAwake = true;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;

        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        /// <summary>A one-shot plays beside the clip and leaves the source's state as it is.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            /// <summary>
            /// constant and constantMax are two separate fields here, so a later write to one
            /// leaves the other unchanged. In Unity, both names read and write the same stored
            /// value.
            /// </summary>
            public float constant, constantMin, constantMax, curveMultiplier;
            public AnimationCurve curve, curveMin, curveMax;
            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMax = constant; curveMultiplier = 1f; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // The modules are views onto the system's settings: what is set through one stays with the system.
        [Serializable] public class MainModule { public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation; public float flipRotation; public int maxParticles = 1000; }
        [Serializable] public class EmissionModule { public bool enabled = true; public MinMaxCurve rateOverTime = 10f; }
        [Serializable] public class ShapeModule { public bool enabled = true; public float angle = 25f, radius = 1f; }
        [Serializable] public class RotationOverLifetimeModule { public bool enabled, separateAxes; public MinMaxCurve x, y, z; public float xMultiplier = 1f, yMultiplier = 1f, zMultiplier = 1f; }

        private MainModule mainModule = new MainModule();
        private EmissionModule emissionModule = new EmissionModule();
        private ShapeModule shapeModule = new ShapeModule();
        private RotationOverLifetimeModule rotationModule = new RotationOverLifetimeModule();

        public MainModule main => mainModule;
        public EmissionModule emission => emissionModule;
        public ShapeModule shape => shapeModule;
        public RotationOverLifetimeModule rotationOverLifetime => rotationModule;
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode;
        public Mesh mesh;
    }

    public partial class GameObject
    {
        /// <summary>A new object with the primitive's mesh filter, renderer and collider; the mesh is a box of the primitive's size.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            Vector3 size = type == PrimitiveType.Plane ? new Vector3(10, 0, 10) : type == PrimitiveType.Quad ? new Vector3(1, 1, 0)
                : type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? new Vector3(1, 2, 1) : Vector3.one;
            var mesh = new Mesh { name = type.ToString() };
            Vector3 h = size * 0.5f;
            // Only the eight corners of a box are set, with no triangles, normals or UVs. Unity's
            // primitives come with full meshes of their real shapes.
            mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)).ToArray();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Plane: case PrimitiveType.Quad: go.AddComponent<MeshCollider>().sharedMesh = mesh; break;
                // A cylinder lands here and gets a box collider of size (1, 2, 1). Unity gives its
                // cylinder primitive a capsule collider instead.
                default: go.AddComponent<BoxCollider>().size = size; break;
            }
            return go;
        }
    }

    /// <summary>Curves bound to properties of an object and its children; sampling sets those properties.</summary>
    public class AnimationClip : Object
    {
        private readonly List<(string path, Type type, string property, AnimationCurve curve)> bindings = new List<(string, Type, string, AnimationCurve)>();
        public bool legacy;

        /// <summary>Binds a curve to e.g. ("Arm", typeof(Transform), "localPosition.x"); a null curve removes the binding.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // The legacy flag is never checked, so curves are stored and later sampled on any
            // clip. At runtime, Unity accepts SetCurve only on legacy clips.
            bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
            if (curve != null) bindings.Add((relativePath ?? "", type, propertyName, curve));
        }

        /// <summary>Sets every bound property of the object's hierarchy to its curve's value at the time.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
            // Components of one member (x, y, z, w) are gathered so the member is written once.
            foreach (var group in bindings.GroupBy(b => (b.path, b.type, member: b.property.Split('.')[0])))
            {
                var t = group.Key.path.Length == 0 ? go.transform : go.transform.Find(group.Key.path);
                if (t == null) continue;
                object target = group.Key.type == typeof(GameObject) ? t.gameObject : group.Key.type == typeof(Transform) ? t : (object)t.GetComponent(group.Key.type);
                if (target == null) continue;
                string member = MemberName(group.Key.member);
                if (target is GameObject g && member == "isActive") { g.SetActive(group.First().curve.Evaluate(time) > 0.5f); continue; }
                var prop = target.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance);
                var field = prop == null ? target.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance) : null;
                Type valueType = prop?.PropertyType ?? field?.FieldType;
                if (valueType == null) continue;
                object value = prop != null ? prop.GetValue(target) : field.GetValue(target);
                foreach (var b in group)
                {
                    float f = b.curve.Evaluate(time);
                    var parts = b.property.Split('.');
                    if (parts.Length == 1) value = valueType == typeof(bool) ? f > 0.5f : Convert.ChangeType(f, valueType);
                    else valueType.GetField(parts[1])?.SetValue(value, f);
                }
                if (value is Quaternion q)
                {
                    float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                    if (n > 0) value = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
                }
                if (prop != null) prop.SetValue(target, value); else field.SetValue(target, value);
            }
        }

        // "m_LocalPosition" -> "localPosition"; "localEulerAnglesRaw" -> "localEulerAngles".
        private static string MemberName(string name)
        {
            if (name.StartsWith("m_")) name = char.ToLowerInvariant(name[2]) + name.Substring(3);
            return name == "localEulerAnglesRaw" ? "localEulerAngles" : name;
        }
    }
}

namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoSource { VideoClip = 0, Url = 1 }

    /// <summary>A video player keeping its play state; preparing completes at once (no frames are decoded).</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        [field: NonSerialized] public event EventHandler prepareCompleted;

        private string videoUrl;
        [NonSerialized] private readonly Dictionary<ushort, AudioSource> audioTargets = new Dictionary<ushort, AudioSource>();

        public VideoSource source = VideoSource.Url;
        public bool playOnAwake = true, waitForFirstFrame = true, isLooping;
        public float playbackSpeed = 1f;
        public VideoRenderMode renderMode = VideoRenderMode.MaterialOverride;
        public VideoAudioOutputMode audioOutputMode = VideoAudioOutputMode.Direct;
        public ushort controlledAudioTrackCount;
        public RenderTexture targetTexture;
        public double time;
        public long frame;

        public string url { get => videoUrl; set { if (value != videoUrl) { videoUrl = value; isPrepared = false; texture = null; } } }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        /// <summary>The frame texture, there once prepared; its size is not known without decoding.</summary>
        public Texture texture { get; private set; }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) => audioTargets[trackIndex] = source;

        public void Prepare()
        {
            isPrepared = true;
            texture = texture ?? new RenderTexture(0, 0, 0);
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            if (!isPrepared) Prepare();
            isPlaying = true; isPaused = false;
        }

        public void Pause()
        {
            if (!isPrepared) Prepare();
            isPlaying = false; isPaused = true;
        }

        public void Stop()
        {
            isPlaying = isPaused = isPrepared = false;
            time = 0; frame = 0;
        }
    }
}
