// Stand-in for the Unity player loop, not Unity itself: it holds the objects, builds the scenes that the host registers as
// code, calls the scripts' messages by reflection and runs frames, fixed physics steps, Invoke and coroutines.
// Host is the one class without a Unity counterpart: the example program and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame advances time and runs FixedUpdate in 0.02 s steps, then calls Start on scripts
    /// that have become live. After that it runs Update, due Invoke timers, ready coroutines and
    /// LateUpdate. Finally it records which buttons were held, clears the wheel, removes destroyed
    /// objects and loads any scene requested during the frame. Sync decides Awake, OnEnable and
    /// OnDisable from the active and enabled states, and it is held back while a scene or a clone
    /// is being built.
    /// </summary>
    public static class Host
    {
        const float FixedStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string pendingScene;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<(float due, Object owner, string name, Action run)> timers = new List<(float, Object, string, Action)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
        static int building, frameCount;
        static float fixedTime;
        static Vector2 lastPointer;

        /// <summary>The loaded scene's name.</summary>
        public static string Scene { get; private set; }
        /// <summary>The pointer's screen position, in pixels.</summary>
        public static Vector2 Pointer { get; set; }
        /// <summary>The wheel's turn in this frame; it goes back to 0 after each frame.</summary>
        public static float Wheel { get; set; }
        public static IEnumerable<GameObject> Roots => objects.Where(g => g.transform.parent == null).ToList();

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>Starts play afresh with the named scene, as launching the game does: nothing from before is left.</summary>
        public static void Start(string sceneName)
        {
            foreach (var root in Roots) DestroyNow(root);
            timers.Clear();
            routines.Clear();
            doomed.Clear();
            held.Clear();
            heldBefore.Clear();
            Pointer = lastPointer = Vector2.zero;
            Wheel = 0f;
            Time.time = 0f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Screen.SetResolution(1920, 1080, false);
            pendingScene = sceneName;
            LoadPending();
        }

        /// <summary>Holds or releases a key (w a s d e x z space) or a mouse button (left right).</summary>
        public static void SetButton(string name, bool down)
        {
            if (down) held.Add(name);
            else held.Remove(name);
        }

        internal static bool IsDown(string name) => held.Contains(name);
        internal static bool WasPressed(string name) => held.Contains(name) && !heldBefore.Contains(name);
        internal static Vector2 PointerDelta => Pointer - lastPointer;

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // During FixedUpdate, Time.deltaTime keeps the frame's value here, while in Unity it
            // reads the fixed step.
            for (fixedTime += deltaTime; fixedTime >= FixedStep; fixedTime -= FixedStep)
            {
                Send("FixedUpdate");
                foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.Step(FixedStep);
            }
            foreach (var behaviour in Live().Where(b => b.live && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Send("Update");
            foreach (var timer in timers.Where(t => t.due <= Time.time).ToList())
            {
                timers.Remove(timer);
                if (timer.owner) timer.run();
            }
            foreach (var routine in routines.ToList())
            {
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (routine.frame < frameCount && Time.time >= routine.wakeAt) Resume(routine);
            }
            Send("LateUpdate");
            heldBefore.Clear();
            heldBefore.UnionWith(held);
            lastPointer = Pointer;
            Wheel = 0f;
            foreach (var obj in doomed.ToList()) DestroyNow(obj);
            doomed.Clear();
            LoadPending();
        }

        static List<MonoBehaviour> Live() => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.live).ToList();

        static void Send(string message)
        {
            foreach (var behaviour in Live())
                if (behaviour.live && behaviour.started) Call(behaviour, message);
        }

        /// <summary>Calls a message method, public or not, if the component has one; an exception is printed, as Unity logs it.</summary>
        internal static void Call(Component target, string message)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { method?.Invoke(target, null); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
        }

        internal static void Sync(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.components.OfType<Behaviour>().ToList()) Sync(behaviour);
            foreach (Transform child in gameObject.transform) Sync(child.gameObject);
        }

        /// <summary>Awake once the object is first active; OnEnable or OnDisable when being enabled and active changes.</summary>
        internal static void Sync(Behaviour behaviour)
        {
            if (building > 0 || behaviour.destroyed) return;
            bool active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
                active = behaviour.gameObject.activeInHierarchy;
            }
            bool live = active && behaviour.enabled && !behaviour.destroyed;
            if (live == behaviour.live) return;
            behaviour.live = live;
            Call(behaviour, live ? "OnEnable" : "OnDisable");
        }

        internal static void After(float delay, Object owner, string name, Action run) => timers.Add((Time.time + delay, owner, name, run));
        internal static void Cancel(Object owner, string name) => timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && t.name == name);

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            routines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        static void Resume(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    routines.Remove(coroutine);
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                routines.Remove(coroutine);
                return;
            }
            coroutine.frame = frameCount;
            // Anything yielded other than WaitForSeconds resumes on the next frame here, so a
            // yielded nested coroutine is not waited for, unlike in Unity.
            coroutine.wakeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal static GameObject Clone(GameObject original, Transform parent, Action<Transform> place = null)
        {
            var map = new Dictionary<Object, Object>();
            building++;
            var copy = original.Clone(parent, map);
            copy.name += "(Clone)";
            // References inside the copied hierarchy point at the copies, as Unity's Instantiate does.
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
                            field.SetValue(component, mapped);
            place?.Invoke(copy.transform);
            building--;
            Sync(copy);
            return copy;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (delay > 0f) After(delay, obj, null, () => doomed.Add(obj));
            else doomed.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform) DestroyNow(child.gameObject);
                gameObject.transform.Unlink();
                foreach (var component in gameObject.components.ToList()) DestroyNow(component);
                objects.Remove(gameObject);
            }
            else if (obj is Behaviour behaviour && behaviour.live)
            {
                behaviour.live = false;
                Call(behaviour, "OnDisable");
            }
            obj.destroyed = true;
            (obj as Component)?.gameObject.components.Remove((Component)obj);
        }

        static void LoadPending()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded: it is not registered.");
                return;
            }
            foreach (var root in Roots.Where(g => !g.kept)) DestroyNow(root);
            Scene = name;
            // A scene's objects are all built before any of them wakes.
            building++;
            build();
            building--;
            foreach (var root in Roots) Sync(root);
        }
    }
}
