// Stand-in for the Unity engine's frame loop, clock and coroutines (stand-in only: PlayerLoop.RunFrame and
// RunSeconds, which the host calls). Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal int steppedAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get
            {
                if (waitFor is WaitForSeconds) return Time.time >= resumeAt;
                if (waitFor is WWW) return ((WWW)waitFor).isDone;
                if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
                return steppedAt < PlayerLoop.frameCount;
            }
        }

        internal void Step()
        {
            steppedAt = PlayerLoop.frameCount;
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                done = true;
            }
            if (done) return;
            waitFor = routine.Current;
            if (waitFor is IEnumerator) waitFor = PlayerLoop.Start(owner, (IEnumerator)waitFor);
            if (waitFor is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitFor).seconds;
        }
    }

    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30f;
        public static int frameCount { get; private set; }
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static void RunSeconds(float seconds)
        {
            float end = Time.time + seconds - FrameTime / 2;
            while (Time.time < end) RunFrame();
        }

        // One frame: scenes loaded asynchronously, Start once for new behaviours, Update, then coroutines.
        public static void RunFrame()
        {
            // While a request is under way, frames take real time, so that the network can answer.
            if (WWW.pending > 0) System.Threading.Thread.Sleep((int)(FrameTime * 1000));
            frameCount++;
            // Every frame counts as exactly FrameTime (1/30 s), whatever real time has passed,
            // whereas Unity's deltaTime follows the real frame time.
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            foreach (Action load in nextFrame.ToList())
            {
                nextFrame.Remove(load);
                load();
            }
            List<Behaviour> live = Live();
            foreach (Behaviour b in live)
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    object r = Call(b, "Start");
                    if (r is IEnumerator) Start((MonoBehaviour)b, (IEnumerator)r);
                }
            }
            // Only Start and Update are called each frame. Unity also calls FixedUpdate and
            // LateUpdate, but nothing in this loop does.
            foreach (Behaviour b in live)
            {
                if (b.started && Alive(b)) Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && Running(c.owner) && c.Ready) c.Step();
            }
            coroutines.RemoveAll(c => c.done || !Running(c.owner));
        }

        static List<Behaviour> Live()
        {
            return GameObject.all.Where(g => g.scene != null).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
        }

        static bool Alive(Behaviour b)
        {
            return b.enabled && Running(b);
        }

        // Coroutines go on while their object is active, also when their behaviour is disabled.
        static bool Running(Behaviour b)
        {
            return b.gameObject == null || (!b.destroyed && b.gameObject.activeInHierarchy && b.gameObject.scene != null);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            c.Step();
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void Awaken(Behaviour b)
        {
            if (b == null) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled) Call(b, "OnEnable");
        }

        // An object turned active or inactive in the hierarchy: Awake/OnEnable or OnDisable down its tree;
        // coroutines of an object turned inactive stop.
        internal static void Activate(GameObject go, bool active)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (active) Awaken(b);
                else if (b.awoken && b.enabled) Call(b, "OnDisable");
            }
            if (!active) coroutines.RemoveAll(c => c.owner != null && c.owner.gameObject == go);
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject, active);
            }
        }

        internal static object Call(Behaviour b, string name)
        {
            return Invoke(b, FindMethod(b.GetType(), name), null);
        }

        // As in Unity, an exception of a script is logged and the frame goes on.
        internal static object Invoke(Behaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m == null ? null : m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        // The most derived instance method of that name, private ones of base classes too.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                }
                methods[key] = found;
            }
            return found;
        }
    }
}
