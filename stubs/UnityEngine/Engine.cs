// Stand-in for the Unity engine, not Unity's code: behaviours, coroutines and frames on simulated time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(string methodName)
        {
            Coroutine coroutine = new Coroutine { owner = this, name = methodName, routine = (IEnumerator)Engine.Call(this, methodName) };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
        }
    }

    class Coroutine
    {
        public MonoBehaviour owner;
        public string name;
        public IEnumerator routine;
        public double due;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Runs the objects in play frame by frame; a frame is 1/60 of a simulated second.
    public static class Engine
    {
        internal static double time;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(GameObject obj, double due)> destroys = new List<(GameObject obj, double due)>();

        public static void Run(float seconds)
        {
            for (int i = (int)System.Math.Round(seconds * 60); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            time += 1.0 / 60;
            List<MonoBehaviour> live = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Each frame calls FixedUpdate exactly once here, unlike Unity, which runs it on its
            // own fixed timestep, zero or more times per rendered frame.
            foreach (MonoBehaviour behaviour in live)
                Call(behaviour, "FixedUpdate");
            foreach (MonoBehaviour behaviour in live)
                Call(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                // A coroutine of an inactive object just waits here and goes on once the object is
                // active again, unlike Unity, where deactivating the object stops its coroutines.
                if (coroutines.Contains(coroutine) && time >= coroutine.due && coroutine.owner.gameObject.activeSelf)
                    Resume(coroutine);
            }
            foreach ((GameObject obj, double due) destroy in destroys.ToArray())
            {
                if (time >= destroy.due)
                {
                    destroys.Remove(destroy);
                    Remove(destroy.obj);
                }
            }
        }

        internal static object Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(behaviour, null);
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (coroutine.routine.MoveNext())
                coroutine.due = time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
            else
                coroutines.Remove(coroutine);
        }

        static void Remove(GameObject obj)
        {
            objects.Remove(obj);
            coroutines.RemoveAll(c => c.owner.gameObject == obj);
            foreach (Transform child in obj.transform.children)
                Remove(child.gameObject);
        }
    }
}
