// Stand-in of Unity's engine: its frame loop. RunFrame runs one frame as Unity does: Start once
// for each component not yet started, then FixedUpdate, Update, one step of each running
// coroutine, and OnRenderImage on the main camera's object. The messages are found by name, and
// an exception inside one is written out while the frame goes on, as Unity logs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        static readonly HashSet<Component> started = new HashSet<Component>();

        public static void RunFrame()
        {
            var components = objects.SelectMany(o => o.components).ToList();
            foreach (var component in components)
                if (started.Add(component))
                    Send(component, "Start");
            foreach (var component in components)
                Send(component, "FixedUpdate");
            foreach (var component in components)
                Send(component, "Update");
            foreach (var routine in coroutines.ToList())
                Step(routine);
            if (Camera.main != null)
                foreach (var component in Camera.main.gameObject.components.ToList())
                    Send(component, "OnRenderImage", new RenderTexture(), new RenderTexture());
        }

        // Empties the scene.
        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            started.Clear();
        }

        // Runs the coroutine up to its first yield at once, as Unity does; each frame then runs
        // it to its next yield.
        internal static void StartCoroutine(IEnumerator routine)
        {
            coroutines.Add(routine);
            Step(routine);
        }

        static void Step(IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            coroutines.Remove(routine);
        }

        internal static void Send(Component component, string message, params object[] args)
        {
            var method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }
}
