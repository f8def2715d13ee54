// A stand-in for Unity's engine, not Unity itself: the objects, the current scene and the frame loop,
// with just the members that the scripts in src/, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Clones each component but the transform (fields copied) onto a new child of parent; the
        // clone's behaviours start on the next frame.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.transform.SetParent(parent);
            foreach (var component in original.components.Skip(1))
            {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.coroutines = new List<Coroutine>();
                }
                clone.components.Add(copy);
            }
            return clone;
        }

        // The object and its children leave the scene at once, and their coroutines stop.
        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
            Host.objects.Remove(obj);
            obj.transform.SetParent(null);
            foreach (var child in obj.transform.children.ToList())
            {
                Destroy(child.gameObject);
            }
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;

        // A new object enters the current scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Calls the method of that name, public or private, on each behaviour of this object.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator body;
        internal int frame;
        internal double until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        // Runs the coroutine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { body = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }

        internal void Resume(Coroutine coroutine)
        {
            if (!coroutine.body.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.frame = Host.frameCount;
            coroutine.until = Host.time + ((coroutine.body.Current as WaitForSeconds)?.seconds ?? 0);
        }

        internal void Call(string methodName, object value)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    /// <summary>
    /// Not a Unity class: the engine's part that the host program drives, namely the build settings,
    /// the objects of the current scene and the frame loop.
    /// </summary>
    public static class Host
    {
        public static readonly Dictionary<string, Action> buildSettings = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frameCount;
        internal static double time;

        // A prefab lives outside the scene: only its clones run.
        public static GameObject Prefab(GameObject obj)
        {
            objects.Remove(obj);
            return obj;
        }

        // One frame: Start once on each new behaviour, then Update, then the coroutines that are due.
        public static void RunFrame(float seconds)
        {
            frameCount++;
            time += seconds;
            Time.deltaTime = seconds;
            var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started && !b.gameObject.destroyed))
            {
                behaviour.started = true;
                behaviour.Call("Start", null);
            }
            foreach (var behaviour in behaviours.Where(b => !b.gameObject.destroyed))
            {
                behaviour.Call("Update", null);
            }
            foreach (var behaviour in behaviours)
            {
                foreach (var coroutine in behaviour.coroutines.ToList())
                {
                    if (!behaviour.gameObject.destroyed && behaviour.coroutines.Contains(coroutine) && coroutine.frame < frameCount && time >= coroutine.until)
                    {
                        behaviour.Resume(coroutine);
                    }
                }
            }
        }

        // Empties the engine: every object, kept ones too, the clock and PlayerPrefs.
        public static void Reset()
        {
            foreach (var obj in objects.ToList())
            {
                Object.Destroy(obj);
            }
            frameCount = 0;
            time = 0;
            Time.deltaTime = 0;
            PlayerPrefs.values.Clear();
        }
    }
}
