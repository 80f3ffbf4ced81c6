// Stand-in for the Unity player loop: the host's part (frames, coroutines, Invoke, tweens, Destroy), not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal object wait;
            internal int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        internal static readonly List<(Object target, double due)> destroyQueue = new List<(Object, double)>();
        internal static double now;
        internal static float unscaledDeltaTime;
        private static int frame;

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            tweens.Clear();
            destroyQueue.Clear();
            now = 0;
            frame = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (int i = (int)Math.Round(seconds / deltaTime); i > 0; i--)
            {
                Step(deltaTime);
            }
        }

        public static void Step(float deltaTime = 0.02f)
        {
            frame++;
            unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            now += Time.deltaTime;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                behaviours.AddRange(go.components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c));
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // Only Start, FixedUpdate and Update are called by name. LateUpdate, which Unity calls
            // after Update each frame, never runs here. FixedUpdate runs once per step with the
            // frame's deltaTime, rather than on Unity's fixed timestep, which can run it zero or
            // several times a frame.
            foreach (string method in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour b in behaviours)
                {
                    if (b.started && Live(b))
                    {
                        Call(b, method, null);
                    }
                }
            }
            // DOTween advances in the Update phase, before Invoke calls and coroutines.
            foreach (Tweener t in tweens.ToArray())
            {
                t.Advance();
            }
            foreach (var invoke in invokes.ToArray())
            {
                if (invoke.due <= now + 1e-6)
                {
                    invokes.Remove(invoke);
                    if (invoke.owner != null)
                    {
                        Call(invoke.owner, invoke.method, null);
                    }
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.frame != frame && !(r.wait is YieldInstruction y && y.keepWaiting))
                {
                    Advance(r);
                }
            }
            foreach (var item in destroyQueue.ToArray())
            {
                if (item.due <= now + 1e-6)
                {
                    destroyQueue.Remove(item);
                    DestroyNow(item.target);
                }
            }
        }

        private static bool Live(MonoBehaviour b)
        {
            return b != null && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Advance(Routine r)
        {
            r.frame = frame;
            try
            {
                if (r.body.MoveNext())
                {
                    r.wait = r.body.Current;
                    return;
                }
            }
            catch (Exception e)
            {
                Log(e);
            }
            routines.Remove(r);
        }

        internal static void Call(MonoBehaviour b, string method, object arg)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
            {
                Try(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }));
            }
        }

        internal static void Try(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Log(e);
            }
        }

        private static void Log(Exception e)
        {
            Console.Error.WriteLine((e is TargetInvocationException ? e.InnerException : e).ToString());
        }

        private static void DestroyNow(Object target)
        {
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (target is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            target.destroyed = true;
        }
    }
}
