// Stand-in for the Unity engine, not the engine: animation, audio, cameras and text keep their
// state; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Keeps its state and bools; it runs no clips and fires no events.
    public class Animator : Behaviour
    {
        string state = "";
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// Here layer and normalizedTime are ignored; Unity uses them to pick the layer and the
        /// point in the clip to start from.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>
        /// The layer index is ignored, so every layer reports one state, unlike Unity, which keeps
        /// a state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        float vol = 1;
        public float pitch = 1;
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public float volume { get => vol; set => vol = Math.Clamp(value, 0f, 1f); }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Both overloads do nothing; Unity creates a temporary audio source that plays the clip at
        /// that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    // A 1920 x 1080 screen seen through a 60 degree vertical field of view.
    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode { get; set; }

        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            const float focal = 540 / 0.57735027f;
            return new Vector3(960 + p.x / p.z * focal, 540 + p.y / p.z * focal, p.z);
        }
    }

    public class Renderer : Component
    {
        // Visible when the main camera has it on screen.
        public bool isVisible
        {
            get
            {
                var cam = Camera.main;
                if (cam == null) return false;
                var s = cam.WorldToScreenPoint(transform.position);
                return s.z > 0 && s.x >= 0 && s.x <= 1920 && s.y >= 0 && s.y <= 1080;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
    public class Image : Behaviour { public float fillAmount = 1; }
    public class InputField : Behaviour { public string text = ""; }
    public class Slider : Behaviour { public float value; }
    public class Toggle : Behaviour { public bool isOn; }
}

namespace UnityEngine.AI
{
    // Walks its object over the flat ground toward its destination while enabled and not stopped.
    public class NavMeshAgent : Behaviour
    {
        public bool isStopped;
        public float speed = 3.5f;
        public Vector3 destination { get; set; }

        internal void Step()
        {
            if (!enabled || isStopped) return;
            var to = destination - transform.position;
            to.y = 0;
            float dist = to.magnitude;
            if (dist < 1e-4f) return;
            transform.position = transform.position + to * (Math.Min(speed * Time.deltaTime, dist) / dist);
            transform.rotation = Quaternion.LookRotation(to);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        // The ground is all walkable, so the nearest point is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // Always succeeds, ignoring maxDistance and areaMask; Unity returns false when no
            // navmesh point lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
