// Stand-in for Unity's player loop; not Unity API. The example and the tests run frames with Advance and empty the engine with Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(int frame, Action action)> pending = new List<(int, Action)>();
        static int frame;

        internal static float time => frame * Step;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public float time;
            public AsyncOperation operation;
        }

        // Runs frames of Step seconds: pending Start calls, Update, due coroutine steps, tweens, then what was left for this frame.
        public static void Advance(float seconds)
        {
            // Frames here last a fixed 0.02 seconds, unlike Unity's varying frame time; the count
            // is rounded, so a wait under 0.01 seconds runs no frame.
            for (int n = (int)Math.Round(seconds / Step); n > 0; n--)
            {
                foreach (var behaviour in starting.ToList())
                {
                    if (behaviour.destroyed || behaviour.isActiveAndEnabled)
                    {
                        starting.Remove(behaviour);
                    }
                    if (behaviour.isActiveAndEnabled)
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start");
                    }
                }
                foreach (var behaviour in objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                {
                    if (behaviour.started && behaviour.isActiveAndEnabled)
                    {
                        Call(behaviour, "Update");
                    }
                }
                foreach (var routine in routines.ToList())
                {
                    if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy)
                    {
                        routines.Remove(routine);
                    }
                    else if (frame >= routine.frame && time + 1e-4f >= routine.time && (routine.operation == null || routine.operation.isDone))
                    {
                        Resume(routine);
                    }
                }
                LeanTween.Tick(Step);
                foreach (var later in pending.Where(p => p.frame <= frame).ToList())
                {
                    pending.Remove(later);
                    later.action();
                }
                frame++;
            }
        }

        public static void Reset()
        {
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Object.Destroy(root);
            }
            starting.Clear();
            routines.Clear();
            pending.Clear();
            LeanTween.Clear();
            Store.Reset();
            EventSystem.current.SetSelectedGameObject(null);
            SceneManager.buildIndex = 0;
            frame = 0;
        }

        // Runs the action on the next frame.
        internal static void Later(Action action)
        {
            pending.Add((frame + 1, action));
        }

        internal static void LoadScene(int buildIndex)
        {
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects().Where(o => !o.kept))
            {
                Object.Destroy(root);
            }
            SceneManager.buildIndex = buildIndex;
            Debug.Log("Scene " + buildIndex + " loaded");
        }

        internal static void Activate(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(behaviour);
            }
            foreach (var child in gameObject.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled)
            {
                Call(behaviour, "OnEnable");
            }
            if (!behaviour.started && !starting.Contains(behaviour))
            {
                starting.Add(behaviour);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Resume(routine);
        }

        static void Resume(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame + 1;
            // Any yielded value other than WaitForSeconds or an AsyncOperation waits exactly one
            // frame here, so Unity instructions such as WaitUntil or WaitForEndOfFrame are not
            // honoured as Unity does.
            routine.time = routine.steps.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            routine.operation = routine.steps.Current as AsyncOperation;
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            // The result is dropped, so a Start written as an IEnumerator never runs its body
            // here, unlike Unity, which runs such a Start as a coroutine.
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
