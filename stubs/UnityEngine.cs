// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement and
// UnityEngine.SocialPlatforms): the members the game calls, with the frame loop, the scene registry,
// key input and the fresh start that the player and the tests drive it with. Nothing is rendered;
// what a player would see or hear is printed to standard output.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// The player loop: scenes, frames of a fixed step, Invoke timers, coroutines, destruction and
    /// key input.
    /// </summary>
    public static class Engine
    {
        public const float Step = 0.02f;
        public static string PrefsPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            "GearsIsland3D", "PlayerPrefs.json");
        public static bool QuitRequested;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static string ActiveScene = "";
        internal static event Action Resetting;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string nextScene;
        static AsyncOperation nextLoad;
        static bool building, inFrame;
        static int frame;
        static long sequence;
        static double time;
        static KeyCode key;
        static int keyFrame = -1;
        static MainThread mainThread = new MainThread();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;

        class Timer
        {
            public Object Owner;
            public double Due;
            public long Order;
            public string Name;
            public Action Action;
        }

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public object Wait;
            public int ReadyFrame;
            public double Due;
        }

        public static void Scene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Builds a registered scene at once; the player starts the first scene with it.
        /// </summary>
        public static void Load(string name)
        {
            foreach (var go in Objects.Where(o => o.transform.parent == null && !o.persistent).ToArray())
            {
                DestroyNow(go);
            }

            ActiveScene = name;
            int first = Objects.Count;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (var go in Objects.Skip(first).Where(o => o.transform.parent == null).ToArray())
            {
                Activate(go);
            }
            Print("[scene] " + name);
            if (nextLoad != null)
            {
                nextLoad.isDone = true;
                nextLoad = null;
            }
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            var op = new AsyncOperation();
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return op;
            }
            nextScene = name;
            nextLoad = op;
            return op;
        }

        public static void PressKey(KeyCode pressed)
        {
            key = pressed;
            keyFrame = frame + 1;
        }

        internal static bool KeyDown(KeyCode asked)
        {
            return asked == key && keyFrame == frame;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0 && !QuitRequested; i--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Each frame calls only Start and Update on behaviours. Unity's loop also calls
        /// FixedUpdate and LateUpdate, which never run here. Time.deltaTime is always Step times
        /// timeScale, not the measured frame time Unity gives.
        /// </summary>
        public static void Frame()
        {
            // While an async method of the game waits, frames take their step in real time, as on
            // a device.
            if (mainThread.Waiting > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, lastFrame + Step - clock.Elapsed.TotalSeconds)));
            }
            lastFrame = clock.Elapsed.TotalSeconds;
            var outside = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(mainThread);
            inFrame = true;
            frame++;
            Time.deltaTime = Step * Time.timeScale;
            time += Time.deltaTime;

            Resume(r => r.Wait is WaitForFixedUpdate);
            foreach (var b in Behaviours.ToArray())
            {
                if (!b.destroyed && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (var b in Behaviours.ToArray())
            {
                if (!b.destroyed && b.started && b.isActiveAndEnabled)
                {
                    Call(b, "Update");
                }
            }
            mainThread.Run();
            foreach (var t in timers.Where(t => t.Due <= time + 1e-6).OrderBy(t => t.Due).ThenBy(t => t.Order).ToArray())
            {
                if (timers.Remove(t) && (t.Owner is null || !t.Owner.destroyed))
                {
                    Guard(t.Action);
                }
            }
            Resume(r => r.Wait == null || r.Wait is WaitForSeconds || r.Wait is AsyncOperation);
            Resume(r => r.Wait is WaitForEndOfFrame);
            inFrame = false;

            while (doomed.Count > 0)
            {
                var o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            if (nextScene != null)
            {
                string name = nextScene;
                nextScene = null;
                Load(name);
            }
            SynchronizationContext.SetSynchronizationContext(outside);
        }

        /// <summary>
        /// Drops every object, timer and stand-in state, and reads PlayerPrefs back from its file,
        /// as a new start of the game would.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in Objects)
            {
                go.destroyed = true;
                foreach (var c in go.components)
                {
                    c.destroyed = true;
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            scenes.Clear();
            timers.Clear();
            routines.Clear();
            doomed.Clear();
            nextScene = null;
            nextLoad = null;
            frame = 0;
            time = 0;
            keyFrame = -1;
            mainThread = new MainThread();
            ActiveScene = "";
            QuitRequested = false;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Resetting?.Invoke();
            PlayerPrefs.Load();
        }

        public static void MakePrefab(GameObject go)
        {
            go.asset = true;
            Objects.Remove(go);
            Behaviours.RemoveAll(b => b.gameObject == go);
            foreach (var child in go.transform.children)
            {
                MakePrefab(child.gameObject);
            }
        }

        internal static void Print(string line)
        {
            Console.WriteLine(line);
        }

        /// <summary>
        /// Runs game code as a callback; an exception is printed, as Unity's console does, and the
        /// frame goes on.
        /// </summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        static void Report(Exception e)
        {
            string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Print(e.GetType().Name + ": " + e.Message + (at.Length > 0 ? "\n  " + at : ""));
        }

        static MethodInfo Find(Type type, string name, int parameters)
        {
            if (!methods.TryGetValue((type, name, parameters), out var found))
            {
                found = methods[(type, name, parameters)] = Lookup(type, name, parameters);
            }
            return found;
        }

        static MethodInfo Lookup(Type type, string name, int parameters)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        internal static bool Call(Object target, string name, params object[] args)
        {
            var method = Find(target.GetType(), name, args.Length) ?? (args.Length > 0 ? Find(target.GetType(), name, 0) : null);
            if (method == null)
            {
                return false;
            }
            Guard(() => method.Invoke(target, method.GetParameters().Length == 0 ? null : args));
            return true;
        }

        /// <summary>
        /// Prints an ad that is shown and raises its callbacks on the next frame, once the user has
        /// watched it.
        /// </summary>
        internal static void ShowAd(string line, Action callbacks)
        {
            Print("[ad] " + line);
            After(null, 0, callbacks);
        }

        internal static void After(Object owner, double seconds, Action action, string name = null)
        {
            timers.Add(new Timer { Owner = owner, Due = time + seconds, Order = sequence++, Name = name, Action = action });
        }

        internal static void Invoke(MonoBehaviour owner, string name, float seconds)
        {
            After(owner, seconds, () =>
            {
                if (!Call(owner, name))
                {
                    Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                }
            }, name);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            timers.RemoveAll(t => ReferenceEquals(t.Owner, owner) && t.Name == name);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Body = body };
            routines.Add(routine);
            Advance(routine);
            return new Coroutine();
        }

        /// <summary>
        /// Unity's main-thread synchronization context: what an async method of the game goes on
        /// with after an await runs on the frame loop, after the behaviours' Update.
        /// </summary>
        class MainThread : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
            int waiting;

            public int Waiting
            {
                get { return Volatile.Read(ref waiting); }
            }

            public override void Post(SendOrPostCallback callback, object state)
            {
                posted.Enqueue((callback, state));
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref waiting);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref waiting);
            }

            public void Run()
            {
                for (int count = posted.Count; count > 0 && posted.TryDequeue(out var item); count--)
                {
                    Guard(() => item.Item1(item.Item2));
                }
            }
        }

        static void Advance(Routine r)
        {
            bool more = false;
            Guard(() => more = r.Body.MoveNext());
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.Wait = r.Body.Current;
            r.ReadyFrame = r.Wait is WaitForEndOfFrame && inFrame ? frame : frame + 1;
            if (r.Wait is WaitForSeconds wait)
            {
                r.Due = time + wait.seconds;
            }
        }

        static void Resume(Func<Routine, bool> kind)
        {
            foreach (var r in routines.Where(kind).ToArray())
            {
                if (r.Owner.destroyed || !routines.Contains(r) || frame < r.ReadyFrame)
                {
                    continue;
                }
                if (r.Wait is WaitForSeconds && time + 1e-6 < r.Due || r.Wait is AsyncOperation op && !op.isDone)
                {
                    continue;
                }
                Advance(r);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (building || go.asset || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                Enable(b);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy || building || b.gameObject.asset)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.onEnabled && !b.destroyed)
            {
                b.onEnabled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (b.onEnabled)
            {
                b.onEnabled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                Disable(b);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void Destroy(Object target)
        {
            if (!(target is null) && !doomed.Contains(target))
            {
                doomed.Add(target);
            }
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                go.transform.SetParent(null);
                Forget(go);
            }
            else if (target is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Disable(b);
                    Ended(b);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                target.destroyed = true;
            }
        }

        static void Forget(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray())
            {
                Forget(child.gameObject);
            }
            foreach (var c in go.components)
            {
                if (c is MonoBehaviour b)
                {
                    Ended(b);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            Objects.Remove(go);
        }

        static void Ended(MonoBehaviour b)
        {
            if (b.awoken)
            {
                Call(b, "OnDestroy");
            }
            b.destroyed = true;
            Behaviours.Remove(b);
            routines.RemoveAll(r => r.Owner == (object)b);
        }

        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Clone(source, parent, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            Activate(copy);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            bool wasBuilding = building;
            building = true;
            var copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            copy.transform.SetParent(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            building = wasBuilding;
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: the stand-in's own fields and the game's public fields,
        /// with references into the copied hierarchy pointed at the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || !field.IsPublic && type.Assembly != typeof(Engine).Assembly)
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Object[] array)
                    {
                        var copied = (Object[])array.Clone();
                        for (int i = 0; i < copied.Length; i++)
                        {
                            if (!(copied[i] is null) && map.TryGetValue(copied[i], out var item))
                            {
                                copied[i] = item;
                            }
                        }
                        value = copied;
                    }
                    field.SetValue(to, value);
                }
            }
        }
    }

    public class Object
    {
        string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = !a, bGone = !b;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Destruction waits until the end of the current Frame, after the coroutines have run.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        /// <summary>
        /// A child object is detached and kept here. Unity only warns that DontDestroyOnLoad works
        /// for root objects and keeps nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.SetParent(null);
            go.persistent = true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Copy(original, parent);
        }

        /// <summary>
        /// Components come in the order their objects were created, which Program's level listing
        /// relies on. Unity does not promise an order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Objects.Where(o => !o.destroyed && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool persistent, asset;
        readonly Transform own;

        /// <summary>
        /// A parameterless GameObject is named "GameObject" here; Unity names it "New Game Object".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            own = (Transform)AddComponent(typeof(Transform));
            Engine.Objects.Add(this);
        }

        public Transform transform
        {
            get { return own; }
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                Engine.Activate(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Deactivate(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                if (!asset)
                {
                    Engine.Behaviours.Add(b);
                }
                Engine.Enable(b);
            }
            return c;
        }

        /// <summary>
        /// Calls the named method, whatever its visibility, on every component of this object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                received |= value == null ? Engine.Call(c, methodName) : Engine.Call(c, methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Matches the whole name only. Unity reads a name with '/' as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        Vector3 place;
        Vector3 scale = Vector3.one;
        Vector3 angles;
        [NonSerialized] Transform up;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// A plain stored value, so moving a parent leaves its children where they are. In Unity,
        /// position is in world space and children follow their parent.
        /// </summary>
        public Vector3 position
        {
            get { return place; }
            set { place = value; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 eulerAngles
        {
            get { return angles; }
            set { angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Transform parent
        {
            get { return up; }
        }

        public void SetParent(Transform newParent)
        {
            if (up != null)
            {
                up.children.Remove(this);
            }
            up = newParent;
            if (up != null)
            {
                up.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = angles + new Vector3(xAngle, yAngle, zAngle);
        }

        static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0 ? angle + 360f : angle;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (this is MonoBehaviour b)
                {
                    if (value)
                    {
                        Engine.Enable(b);
                    }
                    else
                    {
                        Engine.Disable(b);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }

        /// <summary>
        /// A yielded Coroutine, or any value other than null, WaitForSeconds, WaitForFixedUpdate,
        /// WaitForEndOfFrame or AsyncOperation, is never resumed here. Unity waits for a nested
        /// coroutine to finish and treats other values like null.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.Start(this, routine);
        }
    }

    /// <summary>
    /// Nothing here runs physics, so no collider ever raises OnTriggerEnter or OnCollisionEnter as
    /// Unity's physics would.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class MeshCollider : Collider
    {
    }

    public class Animation : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first Camera on any active object, enabled or not and whatever its tag. Unity
        /// returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); }
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public void Play()
        {
            Sound(clip);
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip sound)
        {
            Sound(sound);
        }

        void Sound(AudioClip sound)
        {
            if (!mute)
            {
                Engine.Print("[sound] " + sound.name);
            }
        }
    }

    /// <summary>
    /// Records parameters and the state played. A scene attaches what a state's clip does with
    /// SetClip, run once the clip's length has passed.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<string, (float length, Action end)> clips = new Dictionary<string, (float, Action)>();

        public string state { get; private set; }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public void Play(string stateName)
        {
            state = stateName;
            if (clips.TryGetValue(stateName, out var clip))
            {
                Engine.After(this, clip.length, clip.end);
            }
        }

        public void SetClip(string stateName, float length, Action end)
        {
            clips[stateName] = (length, end);
        }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Reads nothing, where Unity copies screen pixels into the texture; Apply likewise uploads
        /// nothing.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        /// <summary>
        /// A PNG of the texture's size; nothing is drawn, so every pixel is black.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            var number = new byte[4];
            BigEndian(number, 0, data.Length);
            png.Write(number);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BigEndian(number, 0, (int)~crc);
            png.Write(number);
        }

        static void BigEndian(byte[] target, int at, int value)
        {
            target[at] = (byte)(value >> 24);
            target[at + 1] = (byte)(value >> 16);
            target[at + 2] = (byte)(value >> 8);
            target[at + 3] = (byte)value;
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        /// <summary>
        /// Equal when closer than Unity's tolerance of 1e-5.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return (x, y, z).GetHashCode();
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }

        public static Color gray
        {
            get { return new Color(0.5f, 0.5f, 0.5f); }
        }

        /// <summary>
        /// Compares each channel exactly. Unity compares colors as Vector4, within a small
        /// tolerance.
        /// </summary>
        public static bool operator ==(Color x, Color y)
        {
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Color c && this == c;
        }

        public override int GetHashCode()
        {
            return (r, g, b, a).GetHashCode();
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0, 1);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeyDown(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message.ToString());
        }

        public static void LogError(object message)
        {
            Engine.Print("Error: " + message);
        }
    }

    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/path.txt beside the program, or gives null.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Already done when returned. Unity's operation finishes later.
            return new AsyncOperation { isDone = true };
        }
    }

    /// <summary>
    /// Keys live in memory and in a JSON file under the user's config folder, written on Save and
    /// read at start.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> keys;

        static PlayerPrefs()
        {
            Load();
        }

        internal static void Load()
        {
            keys = new Dictionary<string, object>();
            if (File.Exists(Engine.PrefsPath))
            {
                using var document = JsonDocument.Parse(File.ReadAllText(Engine.PrefsPath));
                foreach (var entry in document.RootElement.EnumerateObject())
                {
                    keys[entry.Name] = entry.Value.ValueKind == JsonValueKind.Number ? entry.Value.GetInt32() : entry.Value.GetString();
                }
            }
        }

        /// <summary>
        /// Prefs reach the file only here. Unity also writes them when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Engine.PrefsPath));
            File.WriteAllText(Engine.PrefsPath, JsonSerializer.Serialize(keys, new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                WriteIndented = true
            }));
        }

        public static bool HasKey(string key)
        {
            return keys.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return keys.TryGetValue(key, out var value) && value is int number ? number : 0;
        }

        public static string GetString(string key)
        {
            return keys.TryGetValue(key, out var value) && value is string text ? text : "";
        }

        public static void SetInt(string key, int value)
        {
            keys[key] = value;
        }

        public static void SetString(string key, string value)
        {
            keys[key] = value;
        }

        public static void DeleteKey(string key)
        {
            keys.Remove(key);
        }

        public static void DeleteAll()
        {
            keys.Clear();
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always Android, where Unity reports the platform actually running.
            get { return RuntimePlatform.Android; }
        }

        public static string identifier
        {
            // A fixed string, not the bundle identifier of a build as in Unity.
            get { return "com.example.gearsisland3d"; }
        }

        public static string temporaryCachePath
        {
            // A shared folder under the system temp path, created on every read, rather than
            // Unity's per-app cache folder.
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "GearsIsland3D")).FullName; }
        }

        public static void OpenURL(string url)
        {
            // Prints the URL instead of opening it.
            Engine.Print("[url] " + url);
        }

        public static void Quit()
        {
            // Prints and sets QuitRequested instead of closing the app. Engine.Run then stops
            // running frames and Program stops reading input.
            Engine.Print("[quit]");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // The screen is always 720 by 1280 here. Unity reports the real resolution.
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }

        /// <summary>
        /// Only stored; nothing here reads it.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// A local, in-memory game service: one local user, and the scores and achievement progress
    /// reported to it.
    /// </summary>
    public static class Social
    {
        static LocalUser user = new LocalUser();
        static readonly List<string> scores = new List<string>();
        static readonly List<string> achievements = new List<string>();

        static Social()
        {
            Engine.Resetting += () =>
            {
                user = new LocalUser();
                scores.Clear();
                achievements.Clear();
            };
        }

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores.Add(board + " " + score);
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements.Add(achievementID + " " + progress);
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Engine.Print("[leaderboard] " + string.Join(", ", scores));
        }

        public static void ShowAchievementsUI()
        {
            Engine.Print("[achievements] " + string.Join(", ", achievements));
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The load happens at the end of the frame; an unknown name prints an error and loads
        /// nothing.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.RequestLoad(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.ActiveScene };
        }
    }
}
