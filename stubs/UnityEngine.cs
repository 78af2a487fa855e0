// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): a plain in-process
// frame loop with the members the game's scripts call, so that they run outside Unity. The Engine
// class at the end is the host's side: it runs frames, releases keys and loads the scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        /// <summary>Copies the whole hierarchy with its components, points references inside it at the copies, then wakes it.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            var root = Copy(original, null, copies);
            root.name = original.name + "(Clone)";
            foreach (var component in copies.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object o && copies.TryGetValue(o, out var copy))
                            field.SetValue(component, copy);
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (var go in root.Tree()) Engine.live.Add(go);
            foreach (var go in root.Tree()) go.Wake();
            return root;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var go = new GameObject(original.name, false) { tag = original.tag, activeSelf = original.activeSelf };
            go.components.Clear();
            copies[original] = go;
            foreach (var component in original.components)
            {
                // This is a shallow copy, so list and array fields stay shared with the original;
                // Unity's Instantiate gives the copy its own copies of serialized fields.
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = go;
                copy.awoken = copy.started = false;
                go.components.Add(copy);
                copies[component] = copy;
            }
            go.transform.children = new List<Transform>();
            go.transform.parentTransform = parent;
            parent?.children.Add(go.transform);
            foreach (var child in original.transform.children) Copy(child.gameObject, go.transform, copies);
            return go;
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.live.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            if (inScene) Engine.live.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Any string is accepted here and in the tag field; Unity reports an error for a tag that
        /// is not defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            var tree = Tree().ToList();
            var before = tree.Select(go => go.activeInHierarchy).ToList();
            activeSelf = value;
            for (int i = 0; i < tree.Count; i++)
                if (before[i] != tree[i].activeInHierarchy)
                    if (value) tree[i].Wake(); else tree[i].Send("OnDisable");
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            component.Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(child => child.gameObject.Tree()));

        internal void Wake()
        {
            foreach (var component in components.ToList()) component.Wake();
        }

        internal void Send(string message)
        {
            foreach (var component in components.ToList())
                if (component is Behaviour { enabled: true, awoken: true }) component.Send(message);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        /// <summary>Awake once, then OnEnable, when the object is live, active and its scene loaded.</summary>
        internal void Wake()
        {
            if (Engine.loading || !Engine.live.Contains(gameObject) || !gameObject.activeInHierarchy) return;
            if (!awoken) { awoken = true; Send("Awake"); }
            if (this is Behaviour { enabled: true }) Send("OnEnable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new();

        /// <summary>Calls a message or an invoked method by name, private ones included, as Unity does.</summary>
        internal void Send(string message)
        {
            if (!messages.TryGetValue((GetType(), message), out var method))
            {
                for (var type = GetType(); method == null && type != null; type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                messages[(GetType(), message)] = method;
            }
            // An exception from a message passes straight out of the frame here; Unity logs an
            // exception thrown in a script message and goes on with the other scripts.
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && !destroyed && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Engine.time + time, period = repeatRate });

        public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == this);
        public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.method == methodName);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new();
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var (p, r) = (position, rotation);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                (position, rotation) = (p, r);
            }
        }

        public Vector3 position
        {
            // No scale is kept, so a parent only moves and turns its children; Unity's transforms
            // scale them as well.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        /// <summary>
        /// Matches direct children by name only; Unity's Transform.Find also follows paths
        /// separated by slashes.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(child => child.name == n);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 Numerics => new(x, y, z);

        public float sqrMagnitude => Numerics.LengthSquared();
        public Vector3 normalized => sqrMagnitude > 1e-10f ? new(N.Vector3.Normalize(Numerics)) : default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.Numerics + b.Numerics);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.Numerics - b.Numerics);
        public static Vector3 operator *(Vector3 a, float d) => new(a.Numerics * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        N.Quaternion q;

        Quaternion(N.Quaternion q) => this.q = q;
        internal static Quaternion identity => new(N.Quaternion.Identity);
        internal Quaternion Inverse() => new(N.Quaternion.Inverse(q));

        /// <summary>Degrees about z, then x, then y, as Unity applies them.</summary>
        public static Quaternion Euler(Vector3 euler) =>
            new(N.Quaternion.CreateFromYawPitchRoll(euler.y * MathF.PI / 180, euler.x * MathF.PI / 180, euler.z * MathF.PI / 180));

        /// <summary>Forward along the given direction, kept upright against the world's up.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var z = forward.normalized.Numerics;
            if (z == N.Vector3.Zero) return identity;
            var x = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, z));
            var y = N.Vector3.Cross(z, x);
            return new(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point) => new(N.Vector3.Transform(point.Numerics, rotation.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    }

    public static class Random
    {
        static readonly System.Random random = new();

        /// <summary>Both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * random.Next(0x1000001) / 0x1000000;

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for one run only; Unity's PlayerPrefs save the values to disk.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new();

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
    }

    public enum KeyCode { R, Y }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);
    }

    public class GUISkin : ScriptableObject { }

    public static class GUI
    {
        public static GUISkin skin;
    }

    /// <summary>Draws nothing; keeps the labels of the last OnGUI pass so that a run can show them.</summary>
    public static class GUILayout
    {
        public static readonly List<string> Labels = new();
        public static void BeginArea(Rect screenRect) { }
        public static void Label(string text) => Labels.Add(text);
        public static void Space(float pixels) { }
        public static void EndArea() { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values here; in Unity these give the current screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullCompletely }

    /// <summary>Keeps the state it was last told to play and whether playback runs.</summary>
    public class Animator : Behaviour
    {
        /// <summary>
        /// Stored but never read here; in Unity it decides whether animation runs while off screen.
        /// </summary>
        public AnimatorCullingMode cullingMode;
        public string state { get; private set; }
        public bool playback { get; private set; }

        /// <summary>
        /// Layer and start time are ignored here; Unity starts the state at the given normalized
        /// time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
        public void StartPlayback() => playback = true;
        public void StopPlayback() => playback = false;
        /// <summary>
        /// Switches the state at once and ignores the timing arguments; Unity blends into the state
        /// over the given transition.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime) => state = stateName;
    }

    public class ScriptableObject : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new();

        public static T Load<T>(string path) where T : Object => assets.GetValueOrDefault(path) as T;

        /// <summary>Host only: makes an object an asset that Load finds, out of the scene.</summary>
        public static void Add(string path, GameObject prefab)
        {
            assets[path] = prefab;
            foreach (var go in prefab.Tree()) Engine.live.Remove(go);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    /// <summary>The host's side of the engine: the frame loop, the keyboard and scene loading.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        static int frames;
        public static float time => frames * FrameTime;

        /// <summary>Builds the named scene's objects when it loads.</summary>
        public static Action<string> SceneBuilder;

        internal class Timer { public MonoBehaviour owner; public string method; public float due, period; }

        internal static readonly List<GameObject> live = new();
        internal static readonly List<GameObject> doomed = new();
        internal static readonly List<Timer> timers = new();
        internal static HashSet<KeyCode> keysUp = new(), keysReleased = new();
        internal static string sceneName = "", pendingScene;
        internal static bool loading;

        public static void ReleaseKey(KeyCode key) => keysReleased.Add(key);

        public static void Run(float seconds)
        {
            for (int count = (int)MathF.Round(seconds / FrameTime); count > 0; count--) Frame();
        }

        static void Frame()
        {
            if (pendingScene != null) Load();
            frames++;
            (keysUp, keysReleased) = (keysReleased, new HashSet<KeyCode>());
            foreach (var b in Running().Where(b => !b.started)) { b.started = true; b.Send("Start"); }
            foreach (var b in Running()) b.Send("Update");
            for (Timer t; (t = timers.Where(t => t.due <= time + 1e-4f).MinBy(t => t.due)) != null;)
            {
                if (t.period > 0) t.due += t.period; else timers.Remove(t);
                t.owner.Send(t.method);
            }
            GUILayout.Labels.Clear();
            foreach (var b in Running()) b.Send("OnGUI");
            foreach (var go in doomed.ToList()) Kill(go);
            doomed.Clear();
        }

        static List<Behaviour> Running() => live.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.components).OfType<Behaviour>().Where(b => b.enabled && b.awoken && !b.destroyed).ToList();

        static void Kill(GameObject root)
        {
            if (!live.Contains(root)) return;
            root.transform.parent?.children.Remove(root.transform);
            foreach (var go in root.Tree().ToList())
            {
                if (go.activeInHierarchy) go.Send("OnDisable");
                live.Remove(go);
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
                timers.RemoveAll(t => t.owner.gameObject == go);
            }
        }

        /// <summary>Loading a scene ends the old scene's objects, builds the new one, then wakes it.</summary>
        static void Load()
        {
            foreach (var go in live.Where(go => go.transform.parent == null).ToList()) Kill(go);
            doomed.Clear();
            (sceneName, pendingScene) = (pendingScene, null);
            loading = true;
            SceneBuilder?.Invoke(sceneName);
            loading = false;
            foreach (var go in live.ToList()) go.Wake();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() => Engine.live.Where(go => go.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new() { name = Engine.sceneName };

        /// <summary>The scene loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
