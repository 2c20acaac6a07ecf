// Stand-in for the Unity engine: the player loop (life cycle messages by reflection, coroutines,
// fixed steps, end-of-frame destruction) and scene activation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class LifeState
        {
            public bool awoken, enabledCalled, started;
            public readonly List<Coroutine> coroutines = new List<Coroutine>();
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        internal static bool buildingAsset, deferring;
        internal static int frameCount;
        internal static float fixedTime;
        internal static string activeScene = "";

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) Kill(g);
            objects.Clear();
            kept.Clear();
            scenes.Clear();
            assets.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            loading.Clear();
            buildingAsset = deferring = false;
            frameCount = 0;
            fixedTime = 0;
            activeScene = "";
            Time.Reset();
            Input.Reset();
            Physics.overlaps.Clear();
            Application.Reset();
            Screen.SetResolution(1080, 1920, true);
        }

        internal static IEnumerable<GameObject> AllObjects() => objects.ToArray();

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(Object) && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == parameters) { m = mi; break; }
            }
            methods[(type, name, parameters)] = m;
            return m;
        }

        // A message is called on a component when it has the method; an exception is logged and the
        // frame goes on, as in Unity.
        internal static void Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name, 0) ?? FindMethod(c.GetType(), name, 1);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        static bool Enabled(Component c) => !(c is Behaviour b) || b.enabled;

        internal static void Wake(Component c)
        {
            if (c.m_PendingDestroy) return;
            if (!c.life.awoken)
            {
                c.life.awoken = true;
                Call(c, "Awake");
            }
            if (Enabled(c) && !c.life.enabledCalled && c.gameObject.activeInHierarchy)
            {
                c.life.enabledCalled = true;
                Call(c, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            if (!c.life.enabledCalled) return;
            c.life.enabledCalled = false;
            Call(c, "OnDisable");
        }

        internal static void Activate(GameObject g)
        {
            if (deferring || g.isAsset) return;
            foreach (Component c in g.components.ToArray())
                if (g.activeInHierarchy) Wake(c);
            foreach (Transform t in g.transform.children.ToArray())
                if (t.gameObject.activeSelf) Activate(t.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                Sleep(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (Transform t in g.transform.children.ToArray())
                if (t.gameObject.activeSelf) Deactivate(t.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, owner = owner };
            owner.life.coroutines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waiting)
            {
                case null: return co.resumeFrame <= frameCount;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                default: return co.resumeFrame <= frameCount && Time.time >= co.resumeTime && Time.realtimeSinceStartup >= co.resumeRealtime;
            }
        }

        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more || co.done)
            {
                Finish(co);
                return;
            }
            object y = co.routine.Current;
            co.waiting = null;
            co.resumeFrame = frameCount + 1;
            co.resumeTime = 0;
            co.resumeRealtime = 0;
            switch (y)
            {
                case WaitForSeconds w:
                    co.waiting = w;
                    co.resumeFrame = 0;
                    co.resumeTime = Time.time + w.seconds;
                    break;
                case WaitForSecondsRealtime w:
                    co.waiting = w;
                    co.resumeFrame = 0;
                    co.resumeRealtime = Time.realtimeSinceStartup + w.waitTime;
                    break;
                case Coroutine inner:
                    co.waiting = inner;
                    break;
                case IEnumerator nested:
                    co.waiting = co.owner.StartCoroutine(nested);
                    break;
                case AsyncOperation op:
                    co.waiting = op;
                    break;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.life.coroutines.Remove(co);
        }

        static bool Live(Component c) => c.IsAlive && !c.m_PendingDestroy && !c.gameObject.m_PendingDestroy && c.gameObject.activeInHierarchy;

        static List<Component> Behaviours()
        {
            var list = new List<Component>();
            foreach (GameObject g in objects.ToArray())
                if (g.activeInHierarchy && !g.m_PendingDestroy)
                    list.AddRange(g.components);
            return list;
        }

        internal static void Frame(float dt)
        {
            frameCount++;
            Time.Advance(dt);
            Input.NextFrame();
            foreach (AsyncOperation op in loading.ToArray()) op.Advance();
            UI.Canvas.Place();

            foreach (Component c in Behaviours())
            {
                if (Live(c) && Enabled(c) && !c.life.started)
                {
                    c.life.started = true;
                    Call(c, "Start");
                }
            }

            // Unlike Unity, which caps catch-up with Time.maximumDeltaTime, this loop runs every
            // fixed step the elapsed time covers, however long the frame was.
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (Component c in Behaviours())
                    if (Live(c) && Enabled(c) && c.life.started) Call(c, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            foreach (Component c in Behaviours())
                if (Live(c) && Enabled(c) && c.life.started) Call(c, "Update");

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !Live(co.owner))
                {
                    co.done = true;
                    continue;
                }
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(co => co.done);

            foreach (Component c in Behaviours())
                if (Live(c) && Enabled(c) && c.life.started) Call(c, "LateUpdate");
            UI.Canvas.Place();

            foreach (var d in toDestroy.ToArray())
            {
                if (d.at > Time.time) continue;
                toDestroy.Remove(d);
                Kill(d.obj);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (t <= 0)
            {
                obj.m_PendingDestroy = true;
                if (obj is GameObject g) MarkPending(g);
            }
            toDestroy.Add((obj, Time.time + t));
        }

        static void MarkPending(GameObject g)
        {
            g.m_PendingDestroy = true;
            foreach (Transform t in g.transform.children) MarkPending(t.gameObject);
        }

        internal static void Kill(Object obj)
        {
            if (obj.m_Destroyed) return;
            // A Transform passed here is left in place without any message, where Unity refuses
            // with a logged error.
            if (obj is GameObject g)
            {
                foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
                foreach (Component c in g.components.ToArray()) KillComponent(c);
                g.transform.m_Parent?.children.Remove(g.transform);
                objects.Remove(g);
                kept.Remove(g);
                g.m_Destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                KillComponent(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            Sleep(c);
            if (c.life.awoken) Call(c, "OnDestroy");
            c.m_Destroyed = true;
        }

        // Builds objects with Awake and OnEnable held back until the whole hierarchy stands, as a
        // scene or prefab is loaded in Unity.
        internal static void Build(Action build)
        {
            int before = objects.Count;
            bool was = deferring;
            deferring = true;
            try { build(); }
            finally { deferring = was; }
            if (was) return;
            foreach (GameObject g in objects.GetRange(before, objects.Count - before))
                if (g.transform.parent == null && !g.m_Destroyed && g.activeInHierarchy) Activate(g);
        }

        internal static void LoadScene(string name)
        {
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent == null && !kept.Contains(g)) Kill(g);
            // For an unknown name the old root objects are already gone, the name still becomes
            // the active scene and OnLoaded still runs; in Unity the error leaves the current
            // scene as it was.
            activeScene = name;
            if (scenes.TryGetValue(name, out Action build)) Build(build);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            SceneManager.OnLoaded(name);
        }
    }
}
