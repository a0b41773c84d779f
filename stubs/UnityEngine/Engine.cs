// Stand-in for the engine's player loop (not an engine API): the host and the tests drive it.
// One call to Frame runs one frame: Start for new scripts, FixedUpdate, the physics step, Update,
// due Invokes, animation, LateUpdate, then a pending scene load. Messages reach the most derived
// declaration of a method, public or private, as the engine's own calls do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour script, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float time;

        /// <summary>The scenes in build order, each with the builder that fills it.</summary>
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static List<Component> SceneComponents(Type type) =>
            objects.Where(go => go.live).SelectMany(go => go.components).Where(type.IsInstanceOfType).ToList();

        static List<MonoBehaviour> LiveScripts() =>
            objects.Where(go => go.live).SelectMany(go => go.components).OfType<MonoBehaviour>().Where(s => s.enabled).ToList();

        internal static void WakeScript(MonoBehaviour script)
        {
            if (!script.awoken)
            {
                script.awoken = true;
                Call(script, "Awake");
            }
            if (script.enabled && script.gameObject.live && !script.enableCalled)
            {
                script.enableCalled = true;
                Call(script, "OnEnable");
            }
        }

        /// <summary>Calls the most derived declaration of a method on a script, if it has one.</summary>
        internal static void Call(MonoBehaviour script, string method, object arg = null)
        {
            MethodInfo found = Find(script.GetType(), method, arg == null ? 0 : 1) ?? (arg == null ? null : Find(script.GetType(), method, 0));
            if (found == null || script.destroyed)
            {
                return;
            }
            object[] args = null;
            if (found.GetParameters().Length == 1)
            {
                Type type = found.GetParameters()[0].ParameterType;
                args = new[] { type.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) };
            }
            try
            {
                found.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static MethodInfo Find(Type type, string method, int parameters)
        {
            if (!methods.TryGetValue((type, method, parameters), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == parameters);
                }
                methods[(type, method, parameters)] = found;
            }
            return found;
        }

        static void Each(List<MonoBehaviour> scripts, string method)
        {
            foreach (MonoBehaviour script in scripts)
            {
                if (script.gameObject.live && script.enabled && script.started)
                {
                    Call(script, method);
                }
            }
        }

        /// <summary>Runs one frame of the given length.</summary>
        internal static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;

            foreach (MonoBehaviour script in LiveScripts().Where(s => !s.started))
            {
                if (script.gameObject.live && script.enabled && !script.started)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            Each(LiveScripts(), "FixedUpdate");
            Physics2D.Step(deltaTime);
            Each(LiveScripts(), "Update");

            foreach (var due in invokes.Where(i => i.due <= time).ToList())
            {
                invokes.Remove(due);
                Call(due.script, due.method);
            }

            foreach (Animator animator in SceneComponents(typeof(Animator)).Cast<Animator>())
            {
                animator.Advance(deltaTime);
            }
            Each(LiveScripts(), "LateUpdate");

            Input.EndFrame();
            SceneManager.LoadPending();
        }

        /// <summary>Activates the roots of a scene as a scene load does: all of them first, then each wakes in order.</summary>
        internal static void Activate(params GameObject[] roots)
        {
            foreach (GameObject root in roots)
            {
                root.activeFlag = true;
            }
            foreach (GameObject root in roots)
            {
                root.Wake();
            }
        }

        /// <summary>Destroys every object of the old scene, keeping those marked to survive, and builds the new one.</summary>
        internal static void Load(int buildIndex)
        {
            foreach (GameObject go in objects.Where(go => go.transform.parent == null && !go.keptOnLoad).ToList())
            {
                go.DestroyNow();
            }
            SceneManager.active = buildIndex;
            scenes[buildIndex].build();
        }

        /// <summary>Forgets everything, as a new start of the program: objects, timers, keys, stored preferences and service states.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                go.DestroyNow();
            }
            invokes.Clear();
            time = 0;
            Physics2D.Reset();
            Input.Reset();
            PlayerPrefs.Forget();
            SceneManager.Reset();
            Advertisements.Advertisement.nextResult = Advertisements.ShowResult.Finished;
            Purchasing.UnityPurchasing.pays = false;
        }
    }
}
