// Stand-in for the Unity engine, not the engine: the frame loop, the scene, and the host's few calls
// (register a scene or a resource, run a frame, press a button), with the engine's static services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.Networking;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<(Object obj, int frame)> doomed = new List<(Object, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        static string pendingScene;
        static bool inFrame;

        public static int frameCount { get; private set; }
        public static bool quit { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // A game object registered here becomes a prefab: it leaves the scene, with its children.
        public static void RegisterResource(string path, Object obj)
        {
            resources[path] = obj;
            if (obj is GameObject go) Remove(go);
        }

        public static void Press(string button) => pressed.Add(button);

        // Back to an empty process: no scene, no resources, no saved settings, no network.
        public static void Reset()
        {
            objects.Clear(); scenes.Clear(); resources.Clear(); doomed.Clear(); pressed.Clear();
            PlayerPrefs.prefs.Clear();
            pendingScene = null; quit = false; frameCount = 0;
            NetworkServer.active = NetworkServer.dontListen = NetworkClient.active = false;
            NetworkManager.singleton = null;
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None; AudioListener.volume = 1;
        }

        /// <summary>
        /// This loop sends scripts only Start and Update, then steps nav agents; Unity also sends
        /// FixedUpdate and LateUpdate.
        /// </summary>
        public static void Frame()
        {
            inFrame = true;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
            foreach (var b in live.OfType<MonoBehaviour>())
                if (!b.started && b.enabled && !b.destroyed) { b.started = true; Call(b, "Start"); }
            foreach (var b in live.OfType<MonoBehaviour>())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (var agent in live.OfType<NavMeshAgent>())
                if (!agent.destroyed && agent.gameObject.activeInHierarchy) agent.Step();
            inFrame = false;
            foreach (var d in doomed.Where(d => d.frame <= frameCount).ToList())
            {
                doomed.Remove(d);
                Kill(d.obj);
            }
            pressed.Clear();
            frameCount++;
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; Build(s); }
        }

        // Destroy waits for the end of the frame, or t seconds of frames.
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            doomed.Add((obj, frameCount + (int)Math.Round(t / Time.deltaTime)));
        }

        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            if (obj is Component c) { c.go.components.Remove(c); return; }
            var go = (GameObject)obj;
            foreach (var comp in go.components) comp.destroyed = true;
            foreach (var child in go.transform.children.ToList()) Kill(child.gameObject);
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void Remove(GameObject go)
        {
            objects.Remove(go);
            foreach (var child in go.transform.children) Remove(child.gameObject);
        }

        internal static void LoadScene(string name)
        {
            if (inFrame) pendingScene = name;
            else Build(name);
        }

        static void Build(string name)
        {
            foreach (var go in objects.ToList()) Kill(go);
            doomed.Clear();
            scenes[name]();
        }

        // Unity finds a message by name on the most derived class that declares it, public or not.
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        internal static void Call(Component c, string name, object arg = null)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            var args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine($"{c.GetType().Name}.{name}: {e.InnerException}"); }
        }

        // Copies a prefab with its children and components. Public fields, and the engine's own
        // state, are copied; references into the prefab point at the copy's parts.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.transform.parent = parent;
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            foreach (var c in map.Values.OfType<Behaviour>())
                if (c.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
            return copy;
        }

        static GameObject CopyTree(GameObject from, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.name) { tag = from.tag, layer = from.layer };
            go.SetActive(from.activeSelf);
            map[from] = go;
            map[from.transform] = go.transform;
            foreach (var c in from.components.Skip(1))
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in from.transform.children)
                CopyTree(child.gameObject, map).transform.parent = go.transform;
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || t.Assembly == typeof(Engine).Assembly))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
            return value;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out var o) ? o : null;
    }

    public static class Time
    {
        /// <summary>
        /// Every frame is exactly 1/60 s here, while Unity's deltaTime follows real frame time;
        /// Engine.Destroy turns delays into frame counts from it.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Input
    {
        /// <summary>
        /// Returns true only for names passed to Engine.Press since the last frame ended, unlike
        /// Unity, which reads the project's input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => Engine.pressed.Contains(buttonName);
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live in memory only and are cleared by Engine.Reset, unlike Unity, which saves
        /// them between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => prefs.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static string GetString(string key) => prefs.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
    }

    public static class Application
    {
        /// <summary>
        /// Quit only raises Engine.quit, which the host's frame loop checks, whereas Unity closes
        /// the player.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// DrawRay draws nothing here, while Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // As in Unity, a load asked for during a frame happens when the frame ends.
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
