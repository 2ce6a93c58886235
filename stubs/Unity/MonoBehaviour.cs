// Stand-in for the Unity engine (not the engine): MonoBehaviour's coroutines over simulated frame time,
// the frame loop the host drives, and the static services the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs to the first yield at once; the rest runs on later frames of EngineLoop.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            EngineLoop.Resume(routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float time { get; internal set; }
    }

    /// <summary>
    /// The engine's frame loop: each Step advances time by one frame and resumes the coroutines due.
    /// </summary>
    public static class EngineLoop
    {
        static readonly List<(IEnumerator routine, float wakeAt)> waiting = new List<(IEnumerator, float)>();

        public static bool Idle => waiting.Count == 0;

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float delay = routine.Current is WaitForSeconds wait ? wait.seconds : 0f;
                waiting.Add((routine, Time.time + delay));
            }
        }

        public static void Step()
        {
            Time.time += Time.deltaTime;
            var due = waiting.FindAll(w => w.wakeAt <= Time.time + 0.0001f);
            waiting.RemoveAll(w => w.wakeAt <= Time.time + 0.0001f);
            foreach (var w in due)
            {
                Resume(w.routine);
            }
        }

        public static void RunUntilIdle()
        {
            while (!Idle) Step();
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
    }
}
