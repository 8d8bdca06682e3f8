// Stand-in for the Unity engine's player loop, which cannot run here. It is not Unity's code: one call
// of RunFrame plays one frame, in Unity's order, for every live object.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int frame;
        internal float resumeTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>Fixed for every frame; the host may set it before running frames.</summary>
        public static float deltaTime = 1f / 30f;
        public static float time;
        public static int frameCount;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

        /// <summary>
        /// One frame: Start for scripts not yet started, Update, coroutine steps, LateUpdate, then the
        /// objects destroyed this frame (OnDisable, OnDestroy); Time moves on by deltaTime.
        /// </summary>
        public static void RunFrame()
        {
            var scripts = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var script in scripts.Where(s => !s.started)) {
                if (IsLive(script)) {
                    script.started = true;
                    if (Call(script, "Start") is IEnumerator routine) {
                        script.StartCoroutine(routine);
                    }
                }
            }
            scripts.Where(IsLive).ToList().ForEach(s => Call(s, "Update"));
            foreach (var coroutine in coroutines.ToList()) {
                if (!coroutine.done && IsReady(coroutine)) {
                    Step(coroutine);
                }
            }
            scripts.Where(IsLive).ToList().ForEach(s => Call(s, "LateUpdate"));
            DestroyPending();
            Time.time += Time.deltaTime;
            Time.frameCount += 1;
        }

        private static bool IsLive(MonoBehaviour script)
        {
            return !script.destroyed && script.awoken && script.enabled && script.gameObject.activeInHierarchy;
        }

        private static bool IsReady(Coroutine coroutine)
        {
            switch (coroutine.routine.Current) {
                case WaitForSeconds _: return Time.time >= coroutine.resumeTime;
                case Coroutine inner: return inner.done;
                // Any other yielded value, null included, resumes on the next frame. Unity gives
                // its other yield instructions, such as WaitForEndOfFrame or WaitForFixedUpdate,
                // their own timing.
                default: return Time.frameCount > coroutine.frame;
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext()) {
                Stop(coroutine);
                return;
            }
            coroutine.frame = Time.frameCount;
            if (coroutine.routine.Current is WaitForSeconds wait) {
                coroutine.resumeTime = Time.time + wait.seconds;
            }
        }

        internal static void Stop(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        internal static void Activate(Component component)
        {
            if (component is MonoBehaviour script) {
                if (!script.awoken) {
                    script.awoken = true;
                    Call(script, "Awake");
                }
                if (script.enabled) {
                    Call(script, "OnEnable");
                }
            }
        }

        /// <summary>Deactivation disables the script and stops its coroutines.</summary>
        internal static void Deactivate(MonoBehaviour script)
        {
            if (script.awoken && script.enabled) {
                Call(script, "OnDisable");
            }
            script.StopAllCoroutines();
        }

        private static void DestroyPending()
        {
            var destroyed = pendingDestroy.ToList();
            pendingDestroy.Clear();
            foreach (var target in destroyed.Where(t => !t.destroyed)) {
                var gameObject = target as GameObject;
                var components = gameObject == null ? new List<Component> { (Component)target }
                                                    : gameObject.Subtree().SelectMany(o => o.components).ToList();
                foreach (var script in components.OfType<MonoBehaviour>()) {
                    if (script.gameObject.activeInHierarchy) {
                        Deactivate(script);
                    }
                    if (script.awoken) {
                        Call(script, "OnDestroy");
                    }
                }
                components.ForEach(c => c.destroyed = true);
                if (gameObject == null) {
                    ((Component)target).gameObject.components.Remove((Component)target);
                } else {
                    gameObject.transform.SetParent(null);
                    foreach (var obj in gameObject.Subtree().ToList()) {
                        obj.destroyed = true;
                        objects.Remove(obj);
                    }
                }
            }
        }

        /// <summary>Calls a script's message (Awake, Start, Update...) if its class declares one.</summary>
        internal static object Call(MonoBehaviour script, string message)
        {
            var key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out var method)) {
                for (var type = script.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType) {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                            null, System.Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            // An exception thrown by a message comes out unwrapped and ends the rest of RunFrame.
            // Unity instead logs it and goes on with the other scripts.
            return method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
