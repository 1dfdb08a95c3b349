// Stand-in for the Unity engine (UnityEngine): the host API (Engine) that plays the engine's loop:
// scene load, frames, messages, coroutines, invokes, destroys and records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float Step = 0.02f;
        const double Eps = 1e-5;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static List<Collider2D> colliders = new List<Collider2D>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static List<string> records = new List<string>();
        internal static bool loading;
        internal static double time, fixedTime, unscaledTime;
        internal static float deltaTime = Step;
        internal static int frameCount;

        internal sealed class Invocation
        {
            public MonoBehaviour owner; public string name; public double due; public float rate;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.m_Components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); bodies.Clear(); colliders.Clear();
            routines.Clear(); invokes.Clear(); destroys.Clear(); records.Clear();
            loading = false;
            time = fixedTime = unscaledTime = 0;
            deltaTime = Step;
            frameCount = 0;
            Time.timeScale = 1;
            Random.seed = 0;
            Input.Reset();
            GUI.Reset();
            Physics2D.Reset();
            PlayerPrefs.Reset();
            Screen.width = 1280; Screen.height = 720; Screen.sleepTimeout = SleepTimeout.SystemSetting;
            QualitySettings.vSyncCount = 1;
            Application.Reset();
        }

        public static void BeginScene() { loading = true; }

        public static void EndScene()
        {
            loading = false;
            WakeUp(behaviours.FindAll(b => b.gameObject.Live()));
        }

        public static void MarkPrefab(GameObject root)
        {
            bool was = root.Live();
            root.m_Prefab = true;
            ActiveChanged(root, was);
        }

        public static void Record(string line) { records.Add(line); }

        public static List<string> TakeRecords()
        {
            List<string> taken = records;
            records = new List<string>();
            return taken;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Step - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>
        /// Each frame is a fixed 0.02 s step scaled by Time.timeScale, where Unity's frame time
        /// varies with the real clock.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            deltaTime = Step * Time.timeScale;
            time += deltaTime;
            unscaledTime += Step;
            // Exactly one FixedUpdate pass and physics step run per frame, where Unity runs as
            // many fixed steps as the elapsed time calls for, which may be none or several.
            if (Time.timeScale > 0)
            {
                RunStarts();
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.enabledCalled) { EnsureStarted(b); if (b.enabledCalled) Call(b, b.Msgs.FixedUpdate); }
                Physics2D.Simulate(deltaTime);
                fixedTime += deltaTime;
            }
            RunStarts();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.enabledCalled) { EnsureStarted(b); if (b.enabledCalled) Call(b, b.Msgs.Update); }

            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done || co.frame >= frameCount) continue;
                if (co.wait == Coroutine.Wait.Frame || (co.wait == Coroutine.Wait.Seconds && time >= co.resumeAt - Eps))
                    StepRoutine(co);
            }

            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || time < inv.due - Eps) continue;
                if (inv.rate > 0) inv.due += inv.rate; else invokes.Remove(inv);
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.name, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                else Call(inv.owner, m);
            }

            // OnGUI gets one call per frame, where Unity calls it at least once for layout and
            // once for repaint, and again for input events.
            GUI.BeginPass();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.enabledCalled && b.Msgs.OnGUI != null) { GUILayout.BeginWindow(); Call(b, b.Msgs.OnGUI); }
            GUI.EndPass();

            foreach (Coroutine co in routines.ToArray())
                if (!co.done && co.wait == Coroutine.Wait.EndOfFrame) StepRoutine(co);

            for (int i = 0; i < destroys.Count; i++)
            {
                if (time < destroys[i].Value - Eps) continue;
                Object o = destroys[i].Key;
                destroys.RemoveAt(i--);
                DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            routines.RemoveAll(c => c.done);
            invokes.RemoveAll(inv => inv.owner.destroyed);
            Input.EndFrame();
        }

        #region Lifecycle

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b) behaviours.Add(b);
            else if (c is Rigidbody2D r) bodies.Add(r);
            else if (c is Collider2D col) colliders.Add(col);
        }

        /// Awake for each not yet awoken live behaviour, then OnEnable for the enabled ones.
        internal static void WakeUp(List<MonoBehaviour> list)
        {
            // All Awakes in the list run before any OnEnable, where Unity calls each script's
            // OnEnable right after its own Awake.
            foreach (MonoBehaviour b in list)
            {
                if (b.awoken || b.destroyed || !b.gameObject.Live()) continue;
                b.awoken = true;
                Call(b, b.Msgs.Awake);
            }
            foreach (MonoBehaviour b in list) Enable(b);
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (!b.awoken || b.enabledCalled || !b.enabled || b.destroyed || !b.gameObject.Live()) return;
            b.enabledCalled = true;
            Call(b, b.Msgs.OnEnable);
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, b.Msgs.OnDisable);
        }

        /// Called after activeSelf, parent or prefab state changed: wakes or disables the hierarchy.
        internal static void ActiveChanged(GameObject root, bool wasLive)
        {
            bool live = root.Live();
            if (live == wasLive) return;
            List<MonoBehaviour> list = root.BehavioursInHierarchy();
            if (live) { WakeUp(list); return; }
            foreach (MonoBehaviour b in list)
            {
                if (b.gameObject.Live()) continue;
                Disable(b);
                b.StopAllCoroutines();
            }
        }

        static void EnsureStarted(MonoBehaviour b)
        {
            if (b.started) return;
            b.started = true;
            if (Call(b, b.Msgs.Start) is IEnumerator routine) b.StartCoroutine(routine);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.enabledCalled && !b.started) EnsureStarted(b);
        }

        internal static void ScheduleDestroy(Object o, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(o, time + delay));
        }

        static void DestroyNow(Object o)
        {
            // Destroying a Transform silently does nothing, where Unity logs an error and points
            // to destroying the GameObject instead.
            if (o == null || o is Transform) return;
            if (o is GameObject go)
            {
                List<MonoBehaviour> list = go.BehavioursInHierarchy();
                foreach (MonoBehaviour b in list) Disable(b);
                foreach (MonoBehaviour b in list) if (b.awoken) Call(b, b.Msgs.OnDestroy);
                foreach (GameObject g in go.Hierarchy())
                {
                    foreach (Component c in g.m_Components) Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Detach();
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Disable(b);
                    if (b.awoken) Call(b, b.Msgs.OnDestroy);
                }
                Forget(c);
                c.gameObject.m_Components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b) { b.StopAllCoroutines(); b.CancelInvoke(); }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(co);
            StepRoutine(co);
            return co;
        }

        internal static void StepRoutine(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { LogException(e); more = false; }
                if (co.done) return;
                if (!more) { Finish(co); return; }
                object y = co.routine.Current;
                co.frame = frameCount;
                co.waitingFor = null;
                // Any yielded object other than the ones checked here resumes on the next frame,
                // where Unity waits on others too, e.g. WaitForFixedUpdate or an AsyncOperation.
                if (y is WaitForSeconds w) { co.wait = Coroutine.Wait.Seconds; co.resumeAt = time + w.seconds; }
                else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
                else if (y is Coroutine || y is IEnumerator)
                {
                    Coroutine child = y as Coroutine ?? StartRoutine(co.owner, (IEnumerator)y, null);
                    if (child.done) continue;
                    co.wait = Coroutine.Wait.Other;
                    co.waitingFor = child;
                }
                else co.wait = Coroutine.Wait.Frame;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine parent in routines.ToArray())
                if (parent.waitingFor == co && !parent.done) StepRoutine(parent);
        }

        internal static void StopRoutine(Coroutine co) { co.done = true; }

        #endregion

        #region Messages

        internal sealed class Messages
        {
            /// <summary>
            /// No LateUpdate, OnTriggerExit2D, collision or other messages exist here, so such
            /// methods in scripts are never called, unlike in Unity.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, OnGUI, OnDisable, OnDestroy, OnTriggerEnter2D, OnApplicationQuit;
        }

        static Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
        static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static Messages MessagesOf(Type t)
        {
            if (messages.TryGetValue(t, out Messages m)) return m;
            m = new Messages
            {
                Awake = FindMethod(t, "Awake", false), OnEnable = FindMethod(t, "OnEnable", false),
                Start = FindMethod(t, "Start", false), FixedUpdate = FindMethod(t, "FixedUpdate", false),
                Update = FindMethod(t, "Update", false), OnGUI = FindMethod(t, "OnGUI", false),
                OnDisable = FindMethod(t, "OnDisable", false), OnDestroy = FindMethod(t, "OnDestroy", false),
                OnTriggerEnter2D = FindMethod(t, "OnTriggerEnter2D", true),
                OnApplicationQuit = FindMethod(t, "OnApplicationQuit", false),
            };
            messages[t] = m;
            return m;
        }

        /// The most derived declaration of a method by name (private too), preferring the one taking
        /// an argument when withArg is set, else the one taking none.
        internal static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            if (methods.TryGetValue((t, name, withArg), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && found == null; k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(flags))
                {
                    if (m.Name != name || m.GetParameters().Length > 1) continue;
                    if (found == null || (m.GetParameters().Length == 1) == withArg) found = m;
                }
            }
            methods[(t, name, withArg)] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object arg = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
            catch (ArgumentException e) { LogException(e); return null; }
        }

        internal static void SendTrigger(GameObject go, Collider2D other)
        {
            if (!go.Live()) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour b) Call(b, b.Msgs.OnTriggerEnter2D, other);
        }

        internal static void SendQuit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.gameObject.Live()) Call(b, b.Msgs.OnApplicationQuit);
        }

        /// <summary>
        /// Only the exception type, message and top frame go out, as an error, where Unity logs the
        /// exception with its full stack trace.
        /// </summary>
        static void LogException(Exception e)
        {
            MethodBase at = new System.Diagnostics.StackTrace(e).GetFrame(0)?.GetMethod();
            Debug.LogError(e.GetType().Name + ": " + e.Message + (at == null ? "" : " (at " + at.DeclaringType?.Name + "." + at.Name + ")"));
        }

        #endregion
    }
}
