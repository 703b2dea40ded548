// A plain stand-in for the Unity engine's player loop: the host loads scenes from its build list,
// sets input and steps frames. A frame runs Start where due, the fixed step with its trigger
// messages (none while timeScale is 0), Update, then end-of-frame destroys and a scene switch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity
{
    public static class Host
    {
        public static Dictionary<string, Action> scenes = new();
        public static List<GameObject> objects = new();
        public static List<(GameObject obj, float at)> doomed = new();
        public static string scene, next;
        public static bool quit;
        public static float frame, clock;
        static HashSet<(Collider2D, Collider2D)> touching = new();

        public static void Load(string name)
        {
            foreach (var o in objects) o.destroyed = true;
            objects.Clear();
            doomed.Clear();
            touching.Clear();
            Physics2D.ignored.Clear();
            scene = name;
            next = null;
            scenes[name]();
            StartDue();
        }

        public static void Step(float dt = 0.02f)
        {
            frame = dt;
            StartDue();
            if (Time.timeScale > 0)
            {
                Call("FixedUpdate");
                foreach (var body in All<Rigidbody2D>()) body.transform.position += (Vector3)body.velocity * Time.deltaTime;
                Triggers();
            }
            Call("Update");
            Input.down.Clear();
            Input.up.Clear();
            clock += Time.deltaTime;
            foreach (var d in doomed.Where(d => d.at <= clock).ToList())
            {
                d.obj.destroyed = true;
                objects.Remove(d.obj);
                doomed.Remove(d);
            }
            if (next != null) Load(next);
        }

        public static List<T> All<T>() => objects.Where(o => o.Active).SelectMany(o => o.components.OfType<T>()).ToList();

        public static bool Overlap(Vector3 p, Vector2 s, Vector3 q, Vector2 t) =>
            Math.Abs(p.x - q.x) * 2 < s.x + t.x && Math.Abs(p.y - q.y) * 2 < s.y + t.y;

        static void StartDue()
        {
            foreach (var b in All<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Invoke(b, "Start");
            }
        }

        static void Call(string method)
        {
            foreach (var b in All<MonoBehaviour>()) Invoke(b, method);
        }

        static void Invoke(MonoBehaviour b, string method, params object[] args)
        {
            if (!b.started || !b.gameObject.Active) return;
            // As in Unity, an exception in a script is logged and the loop goes on.
            try { b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(b, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        // Enter on the step a pair starts to overlap, Stay on each later step, Exit on the step it stops.
        static void Triggers()
        {
            var cols = All<Collider2D>();
            var boxes = cols.Select(c => (c.transform.position, c.Size)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var pair = (cols[i], cols[j]);
                    if ((cols[i].isTrigger || cols[j].isTrigger) && Overlap(boxes[i].position, boxes[i].Size, boxes[j].position, boxes[j].Size) && !Physics2D.ignored.Contains(pair))
                    {
                        now.Add(pair);
                        Send(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                    }
                }
            foreach (var pair in touching.Except(now)) Send(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Send((Collider2D a, Collider2D b) pair, string method)
        {
            foreach (var m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) Invoke(m, method, pair.b);
            foreach (var m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) Invoke(m, method, pair.a);
        }
    }
}
