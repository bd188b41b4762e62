// Plain stand-in for the Unity engine: time, input, log, attributes, and Scene, the host that steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only in this stub, whereas Unity lets a script set
        /// fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    // Input holds for the next frame only; the host sets it.
    public static class Input
    {
        internal static readonly Dictionary<string, float> held = new Dictionary<string, float>();

        public static bool GetMouseButtonDown(int button) => held.ContainsKey("mouse " + button);
        /// <summary>
        /// True only in the frame after the host's key line, since Step clears held; Unity's GetKey
        /// stays true for as long as the key is held down.
        /// </summary>
        public static bool GetKey(string name) => held.ContainsKey("key " + name);
        /// <summary>
        /// An axis that was never set reads 0 in this stub, unlike Unity, which throws for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => held.TryGetValue(axisName, out float v) ? v : 0;

        public static void SetMouseButtonDown(int button) => held["mouse " + button] = 1;
        public static void SetKey(string name) => held["key " + name] = 1;
        public static void SetAxisRaw(string axisName, float value) => held[axisName] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Ignored here, whereas Unity adds the named component when the behaviour is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    internal class Routine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator body;
        internal int frame;
        internal float resumeAt;
    }

    // The host: holds the one running scene and steps its frames.
    public static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour owner, string name, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> destroyed = new List<Object>();
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static int frame;
        static float fixedAhead;

        // Keeps the object and its children out of the running scene, as a prefab for Instantiate.
        public static void Prefab(GameObject prefab) => Unlist(prefab);

        static void Unlist(GameObject g)
        {
            objects.Remove(g);
            g.inScene = false;
            foreach (Transform child in g.transform.children)
                Unlist(child.gameObject);
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
                copy.components.Add(c.Copy(copy));
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        // The components of type T on the active objects among these.
        internal static T[] Components<T>(IEnumerable<GameObject> from) =>
            from.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        static bool Running(Component c) => !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy;

        internal static void Run(MonoBehaviour owner, string name, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, name = name, body = body };
            routines.Add(r);
            Resume(r);
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds its time.
        static void Resume(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            r.resumeAt = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
        }

        // One frame of the given length.
        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds;
            Time.time += seconds;
            MonoBehaviour[] all = Components<MonoBehaviour>(objects);
            foreach (MonoBehaviour b in all.Where(b => !b.awoken))
                b.Wake();
            foreach (MonoBehaviour b in all.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            // FixedUpdate and physics run once per fixed step that the frame has reached.
            for (fixedAhead += seconds; fixedAhead >= Time.fixedDeltaTime; fixedAhead -= Time.fixedDeltaTime)
            {
                foreach (MonoBehaviour b in all)
                    b.Call("FixedUpdate");
                Physics(Time.fixedDeltaTime);
            }
            foreach (MonoBehaviour b in all)
                b.Call("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (!Running(r.owner))
                    routines.Remove(r);
                else if (routines.Contains(r) && r.frame < frame && Time.time >= r.resumeAt)
                    Resume(r);
            }
            foreach (var i in invokes.ToArray().Where(i => Time.time >= i.at))
            {
                invokes.Remove(i);
                if (Running(i.owner))
                    i.owner.Call(i.name);
            }
            foreach (Object o in destroyed)
            {
                if (o is GameObject g)
                {
                    g.transform.SetParent(null);
                    Unlist(g);
                }
                else if (o is Component c)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            destroyed.Clear();
            Input.held.Clear();
        }

        // Bodies move by their velocity; two spheres that start to overlap, one with a body, get OnTriggerEnter.
        static void Physics(float seconds)
        {
            foreach (Rigidbody body in Components<Rigidbody>(objects))
            {
                body.velocity += body.force * (seconds / body.mass);
                body.force = Vector3.zero;
                if (body.useGravity)
                    body.velocity += gravity * seconds;
                body.position += body.velocity * seconds;
            }
            SphereCollider[] spheres = Components<SphereCollider>(objects);
            HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < spheres.Length; i++)
                for (int j = i + 1; j < spheres.Length; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    // Every overlap counts as a trigger, with no isTrigger check and no collision
                    // response, so bodies pass through each other; Unity sends OnTriggerEnter only
                    // when one of the colliders is a trigger.
                    if ((a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null)
                        || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    foreach (MonoBehaviour m in Components<MonoBehaviour>(new[] { a.gameObject }))
                        m.Call("OnTriggerEnter", b);
                    foreach (MonoBehaviour m in Components<MonoBehaviour>(new[] { b.gameObject }))
                        m.Call("OnTriggerEnter", a);
                }
            touching = now;
        }

        // The renderer's stand-in: each running object's name, position and euler angles.
        public static void Render()
        {
            foreach (GameObject g in objects.Where(g => g.activeInHierarchy))
                Debug.Log($"{g.name} {g.transform.position} {g.transform.eulerAngles}");
        }

        // Sends OnApplicationQuit and empties the scene.
        public static void Quit()
        {
            foreach (MonoBehaviour b in Components<MonoBehaviour>(objects))
                b.Call("OnApplicationQuit");
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            destroyed.Clear();
            touching.Clear();
            fixedAhead = 0;
            Input.held.Clear();
        }
    }
}
