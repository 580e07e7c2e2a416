// Stand-in for the engine's player loop: the host and the tests drive frames through EngineLoop.Step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal enum Phase { Fixed, Update, EndOfFrame }
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool allowInactiveCoroutines;
        static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static float fixedAccumulator;

        class InvokeEntry { public MonoBehaviour target; public string method; public float due; public float repeat; }

        // Raised once a frame after Update and the coroutines, before LateUpdate (tweens, pending loads).
        public static event Action Tick;

        // Calls the [RuntimeInitializeOnLoadMethod] methods of the given assemblies in Unity's load-type order.
        public static void RunInitializeOnLoadMethods(params Assembly[] assemblies)
        {
            var methods = assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (m, attr: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.attr != null).ToList();
            RuntimeInitializeLoadType[] order = { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
                RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad, RuntimeInitializeLoadType.AfterSceneLoad };
            foreach (var phase in order)
                foreach (var (m, attr) in methods.Where(x => x.attr.loadType == phase))
                {
                    try { m.Invoke(null, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
        }

        // Runs one frame of deltaTime seconds (unscaled).
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            InputSystem.InputSystem.Update();
            Lifecycle.RunStarts();
            if (Time.timeScale > 0f)
            {
                fixedAccumulator += Time.deltaTime;
                // Fixed steps are not capped here, while Unity limits the time they get with
                // Time.maximumDeltaTime. A long deltaTime therefore runs every owed FixedUpdate:
                // Step(1f) with a fixedDeltaTime of 0.02 runs about 50.
                while (fixedAccumulator >= Time.fixedDeltaTime)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedTimeStep = true;
                    Lifecycle.Broadcast("FixedUpdate");
                    Time.inFixedTimeStep = false;
                    Resume(Phase.Fixed);
                }
            }
            Lifecycle.RunStarts();
            Lifecycle.Broadcast("Update");
            RunInvokes();
            Resume(Phase.Update);
            if (Tick != null)
                foreach (Action handler in Tick.GetInvocationList())
                {
                    try { handler(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            Lifecycle.Broadcast("LateUpdate");
            Resume(Phase.EndOfFrame);
            RunDestroys();
        }

        // Runs frames until the given time (seconds) has passed.
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += deltaTime) Step(deltaTime);
        }

        static void Resume(Phase phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.finished) continue;
                if (co.owner.destroyed) { co.Stop(); continue; }
                if (!co.owner.gameObject.activeInHierarchy) continue;
                if (co.Ready(phase)) co.Advance();
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
            => invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + delay, repeat = repeat });
        internal static void CancelInvokes(MonoBehaviour target, string method) => invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.due) continue;
                if (inv.repeat > 0f) inv.due += inv.repeat; else invokes.Remove(inv);
                if (inv.target.isActiveAndEnabled || inv.repeat <= 0f) Lifecycle.Call(inv.target, inv.method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroys.Add((obj, Time.time + delay));

        static void RunDestroys()
        {
            foreach (var d in pendingDestroys.ToArray())
                if (Time.time >= d.due)
                {
                    pendingDestroys.Remove(d);
                    d.obj.DestroyNow();
                }
            Lifecycle.all.RemoveAll(m => m.destroyed);
        }

        // Destroys every object and clears the loop's state (used between tests).
        public static void Reset()
        {
            foreach (var go in GameObject.live.ToArray()) go.DestroyNow();
            GameObject.live.Clear();
            Lifecycle.all.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            fixedAccumulator = 0;
            DG.Tweening.DOTween.KillAll();
            Tick = null;
            SceneManagement.SceneManager.ResetAll();
            Time.Reset();
            Input.Reset();
            InputSystem.InputSystem.Reset();
        }
    }
}
