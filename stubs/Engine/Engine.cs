// Stand-in for the engine's player loop: a plain replacement so the game's scripts run outside the engine.
// The host (a test or the example) builds objects, then calls Engine.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Runs one frame: Start, trigger messages, Update, coroutines, the animators' IK pass, LateUpdate, OnGUI, then the frame's destroys.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (Behaviour b in Running())
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Physics.Step();
            foreach (Behaviour b in Running())
            {
                if (b.started && Live(b))
                {
                    Call(b, "Update");
                }
            }
            Coroutines.Step();
            foreach (Behaviour b in Running())
            {
                if (b is Animator && Live(b))
                {
                    ((Animator)b).AnimatorIK();
                }
            }
            foreach (Behaviour b in Running())
            {
                if (b.started && Live(b))
                {
                    Call(b, "LateUpdate");
                }
            }
            // OnGUI runs once a frame here; Unity calls it several times a frame, once for each
            // GUI event such as layout and repaint.
            GUI.BeginFrame();
            foreach (Behaviour b in Running())
            {
                if (b.started && Live(b))
                {
                    Call(b, "OnGUI");
                }
            }
            Input.EndFrame();
            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                KeyValuePair<Object, float> entry = pendingDestroy[i];
                if (entry.Value - deltaTime * Time.timeScale <= 0f)
                {
                    pendingDestroy.RemoveAt(i--);
                    DestroyNow(entry.Key);
                }
                else
                {
                    pendingDestroy[i] = new KeyValuePair<Object, float>(entry.Key, entry.Value - deltaTime * Time.timeScale);
                }
            }
        }

        /// <summary>Destroys every object and resets time, input, screen, application records and prefs.</summary>
        public static void Clear()
        {
            // Only marks the objects destroyed: no OnDisable or OnDestroy runs, unlike Unity when
            // it unloads a scene.
            foreach (GameObject go in Objects.ToArray())
            {
                go.destroyed = true;
            }
            Objects.Clear();
            pendingDestroy.Clear();
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            PlayerPrefs.DeleteAll();
            Physics.Reset();
            GUI.Reset();
            AudioSource.played.Clear();
        }

        // The enabled behaviours of active objects, as they stand when the pass begins.
        private static List<Behaviour> Running()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.enabled && !b.destroyed)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        // Still enabled on an active object when its turn in the pass comes.
        private static bool Live(Behaviour b)
        {
            return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
        }

        internal static void ComponentAdded(Component component)
        {
            Behaviour b = component as Behaviour;
            if (b != null && component.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.enabled && !b.destroyed)
                {
                    Call(b, "OnEnable");
                }
            }
        }

        // Awake (once) and OnEnable, or OnDisable, down the object and its active children.
        internal static void ChangeActivation(GameObject go, bool activated)
        {
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed)
                {
                    continue;
                }
                if (activated)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    if (b.enabled)
                    {
                        Call(b, "OnEnable");
                    }
                }
                else
                {
                    if (b.enabled)
                    {
                        Call(b, "OnDisable");
                    }
                    Coroutines.StopAll(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ChangeActivation(child.gameObject, activated);
                }
            }
        }

        internal static void ScheduleDestroy(Object o, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(o, delay));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            GameObject go = o as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c, active);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                Objects.Remove(go);
                go.destroyed = true;
                return;
            }
            Component component = o as Component;
            if (component != null)
            {
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.components.Remove(component);
                return;
            }
            o.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (active && b.enabled)
                {
                    Call(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
                Coroutines.StopAll(b);
            }
            c.destroyed = true;
        }

        // Calls a message method without arguments; a method that returns IEnumerator runs as a coroutine.
        internal static void Call(Behaviour target, string methodName)
        {
            MethodInfo method = Find(target.GetType(), methodName, 0);
            if (method != null)
            {
                Invoke(target, method, null);
            }
        }

        internal static void Invoke(Behaviour target, MethodInfo method, object[] args)
        {
            try
            {
                object result = method.Invoke(target, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && target is MonoBehaviour)
                {
                    Coroutines.Start((MonoBehaviour)target, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, a script's exception is logged and the frame goes on.
                Debug.LogException(e.InnerException);
            }
        }

        // The first method of that name, at any visibility, in the class or its bases; with
        // parameterCount -1 one that takes no parameter or one.
        internal static MethodInfo Find(Type type, string methodName, int parameterCount)
        {
            string key = type.FullName + ":" + methodName + ":" + parameterCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == methodName && !m.IsAbstract && !m.ContainsGenericParameters)
                    .OrderBy(m => m.GetParameters().Length)
                    .FirstOrDefault(m => parameterCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == parameterCount);
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static void Advance(float delta)
        {
            unscaledDeltaTime = delta;
            // The frame time is not capped here, while Unity caps deltaTime at
            // Time.maximumDeltaTime.
            deltaTime = delta * timeScale;
            time += deltaTime;
            unscaledTime += delta;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    // Messages sent by name to the scripts of objects, as SendMessage does.
    internal static class Messages
    {
        internal static void Send(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed)
                    {
                        continue;
                    }
                    MethodInfo method = Engine.Find(mb.GetType(), methodName, -1);
                    if (method == null)
                    {
                        continue;
                    }
                    received = true;
                    ParameterInfo[] parameters = method.GetParameters();
                    object[] args = null;
                    if (parameters.Length == 1)
                    {
                        Type p = parameters[0].ParameterType;
                        object arg = value;
                        if (arg != null && !p.IsInstanceOfType(arg))
                        {
                            arg = Convert.ChangeType(arg, p);
                        }
                        args = new[] { arg ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
                    }
                    Engine.Invoke(mb, method, args);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    internal static class Coroutines
    {
        private sealed class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Coroutine handle = new Coroutine();
            public object waitingOn;
            public float wait;
        }

        private static readonly List<Routine> routines = new List<Routine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner };
            r.stack.Push(routine);
            Advance(r);
            if (!r.handle.done)
            {
                routines.Add(r);
            }
            return r.handle;
        }

        internal static void StopAll(Behaviour owner)
        {
            foreach (Routine r in routines.Where(r => r.owner == (object)owner).ToArray())
            {
                r.handle.done = true;
                routines.Remove(r);
            }
        }

        internal static void Clear()
        {
            routines.Clear();
        }

        internal static void Step()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.handle.done)
                {
                    continue;
                }
                if (r.waitingOn is WaitForSeconds)
                {
                    r.wait -= Time.deltaTime;
                    if (r.wait > 0f)
                    {
                        continue;
                    }
                }
                else if (r.waitingOn is Coroutine && !((Coroutine)r.waitingOn).done)
                {
                    continue;
                }
                else if (r.waitingOn is WWW && !((WWW)r.waitingOn).isDone)
                {
                    continue;
                }
                // A routine that yielded WaitForEndOfFrame resumes here at the next frame's
                // coroutine step, after Update, whereas Unity resumes it at the end of the same
                // frame.
                Advance(r);
            }
            routines.RemoveAll(r => r.handle.done);
        }

        // Runs the routine to its next yield.
        private static void Advance(Routine r)
        {
            r.waitingOn = null;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    r.stack.Clear();
                    break;
                }
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    r.stack.Push((IEnumerator)yielded);
                    continue;
                }
                r.waitingOn = yielded;
                if (yielded is WaitForSeconds)
                {
                    r.wait = ((WaitForSeconds)yielded).seconds;
                }
                return;
            }
            r.handle.done = true;
        }
    }
}
