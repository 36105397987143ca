// The stand-in's own host of the Unity engine loop (no Unity counterpart): scene build, frames in game time,
// the lifecycle calls by reflection (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable,
// OnDestroy, OnApplicationQuit), coroutines, deferred Destroy and actions posted from other threads.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Action> posted = new List<Action>();
        private static readonly ConcurrentDictionary<(Type, string, bool), MethodInfo> methods = new ConcurrentDictionary<(Type, string, bool), MethodInfo>();
        private static Thread mainThread;
        private static bool building, inFrame;
        internal static int hold, frameCount;

        // The live root objects (parent null), in creation order.
        public static IEnumerable<GameObject> Roots => objects.Where(o => !o.destroyed && ReferenceEquals(o.transform.parent, null)).ToList();

        internal static bool OffMainThread => mainThread != null && Thread.CurrentThread != mainThread;

        // Objects created from now until EndScene get Awake/OnEnable only at EndScene, like a loaded scene.
        public static void BeginScene()
        {
            mainThread = Thread.CurrentThread;
            building = true;
        }

        public static void EndScene()
        {
            building = false;
            foreach (var b in behaviours.ToArray())
                Sync(b);
        }

        // One frame of deltaTime seconds (times Time.timeScale) of game time.
        public static void Frame(float deltaTime)
        {
            mainThread = Thread.CurrentThread;
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.now += Time.deltaTime;
            inFrame = true;
            try
            {
                Action[] actions;
                lock (posted)
                {
                    actions = posted.ToArray();
                    posted.Clear();
                }
                foreach (var action in actions)
                    Guard(action);
                foreach (var b in behaviours.ToArray())
                    if (b.live && !b.started)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                Each("Update");
                foreach (var c in coroutines.ToArray())
                    if (!c.done && c.Ready)
                        c.Step();
                Each("LateUpdate");
                Each("FixedUpdate");
            }
            finally
            {
                inFrame = false;
                while (destroyQueue.Count > 0)
                {
                    var obj = destroyQueue[0];
                    destroyQueue.RemoveAt(0);
                    DestroyNow(obj);
                }
                behaviours.RemoveAll(b => b.destroyed);
                objects.RemoveAll(o => o.destroyed);
                coroutines.RemoveAll(c => c.done);
            }
        }

        // Real time at about 60 frames a second until keepGoing() is false, then Quit().
        public static void Run(Func<bool> keepGoing)
        {
            mainThread = Thread.CurrentThread;
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (keepGoing())
            {
                double now = clock.Elapsed.TotalSeconds;
                Frame((float)Math.Min(now - last, 1.0 / 3));
                last = now;
                double wait = 1.0 / 60 - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            Quit();
        }

        // Thread-safe: the action runs on the main loop at the start of the next frame.
        public static void Post(Action action)
        {
            lock (posted)
                posted.Add(action);
        }

        public static void Quit()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed)
                    Call(b, "OnApplicationQuit");
        }

        // Forgets every object, coroutine and posted action, and the time (tests build a fresh scene each time).
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            lock (posted)
                posted.Clear();
            mainThread = null;
            building = inFrame = false;
            hold = frameCount = 0;
            Time.now = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            AudioSource.LastClip = null;
            AudioSource.LastVolume = 0f;
        }

        // Brings the behaviours of go and its children in line with activeInHierarchy and enabled.
        internal static void Refresh(GameObject go)
        {
            if (building || hold > 0 || Object.IsNull(go))
                return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                Sync(b);
            foreach (var child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        // Awake the first time the object is active, then OnEnable/OnDisable as it becomes live or not.
        internal static void Sync(MonoBehaviour b)
        {
            if (building || hold > 0 || b.destroyed)
                return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                active = b.gameObject.activeInHierarchy;
            }
            if (!active)
                StopCoroutines(b, null);
            bool want = active && b.enabled && !b.destroyed;
            if (want != b.live)
            {
                b.live = want;
                Call(b, want ? "OnEnable" : "OnDisable");
            }
        }

        private static void Each(string method)
        {
            foreach (var b in behaviours.ToArray())
                if (b.live && b.started)
                    Call(b, method);
        }

        private static void Call(MonoBehaviour b, string method)
        {
            var m = FindMethod(b.GetType(), method, false);
            if (m != null)
                Invoke(b, m, null);
        }

        // The method of that name (any visibility, also in base classes): with one parameter when a value is given, else none.
        internal static MethodInfo FindMethod(Type type, string name, bool withValue) => methods.GetOrAdd((type, name, withValue), key =>
        {
            MethodInfo none = null;
            for (var t = type; t != typeof(Component); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name))
                {
                    int count = m.GetParameters().Length;
                    if (count == 1 && withValue)
                        return m;
                    if (count == 0)
                        none = none ?? m;
                }
            return none;
        });

        // Calls game code; an exception is logged and the loop goes on, as in Unity.
        internal static void Invoke(object target, MethodInfo method, object[] args) => Guard(() => method.Invoke(target, args));

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        internal static void StartCoroutine(Coroutine c)
        {
            if (Object.IsNull(c.owner) || !c.owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object is inactive or destroyed!");
                c.done = true;
                return;
            }
            coroutines.Add(c);
            c.Step();
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName)))
                c.done = true;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (inFrame)
                destroyQueue.Add(obj);
            else
                DestroyNow(obj);
        }

        // OnDisable and OnDestroy, then the object (with its children) or the component is gone.
        private static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            var component = obj as Component;
            if (obj.destroyed || component is Transform)
                return;
            var all = go != null ? Subtree(go) : new List<GameObject>();
            var gone = go != null ? all.SelectMany(g => g.components).ToList() : new List<Component> { component };
            foreach (var b in gone.OfType<MonoBehaviour>().Where(b => b.live))
            {
                b.live = false;
                Call(b, "OnDisable");
            }
            foreach (var b in gone.OfType<MonoBehaviour>().Where(b => b.awoken))
                Call(b, "OnDestroy");
            go?.transform.parent?.children.Remove(go.transform);
            component?.gameObject.components.Remove(component);
            foreach (var c in gone.Where(c => c != null))
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                    StopCoroutines(b, null);
            }
            foreach (var g in all)
                g.destroyed = true;
            obj.destroyed = true;
        }

        private static List<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.SelectMany(c => Subtree(c.gameObject))).ToList();
    }
}
