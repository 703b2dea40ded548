// A plain stand-in for the Unity engine: only the members that src/ and example/ call, doing what
// the engine does for those calls. Nothing is drawn; no gravity, collision response or animation clips.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // A destroyed object, or a component of one, tests false and == null, as in Unity.
        public static implicit operator bool(Object o) => o is not null && !(o as GameObject ?? ((Component)o).gameObject).destroyed;
        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// The rotation argument is ignored and only the object's own components are copied,
        /// shallowly; Unity applies the rotation and clones child objects too.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var g = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            g.transform.localScale = original.transform.localScale;
            g.transform.position = position;
            foreach (var c in original.components)
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = g;
                g.components.Add(copy);
            }
            return g;
        }

        // Takes effect at the end of the frame, or after t seconds of game time.
        public static void Destroy(GameObject obj, float t = 0) => Host.doomed.Add((obj, Host.clock + t));
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true, destroyed;
        public Transform transform;
        public List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.objects.Add(this);
        }

        public bool Active => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.Active);
        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => transform is T t ? t : components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t) transform = t;
            else components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.Active && o.name == name);
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub; Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(o => o.Active && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    // Turns about z only; a child's world position, rotation and scale follow its parent's.
    public class Transform : Component
    {
        public Vector3 localPosition, localScale = new(1, 1, 1);
        public float angle;
        public Transform parent;

        float World => (parent?.World ?? 0) + angle;
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 up => Turn(Vector3.up, World);
        public Vector3 right => Turn(new Vector3(1, 0, 0), World);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Turn(Vector3.Scale(parent.lossyScale, localPosition), parent.World);
            set
            {
                localPosition = value;
                if (parent == null) return;
                var d = Turn(value - parent.position, -parent.World);
                var s = parent.lossyScale;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z);
            }
        }

        /// <summary>
        /// Only z is used and relativeTo is ignored; Unity turns about all three axes in the given
        /// space.
        /// </summary>
        public void Rotate(float x, float y, float z, Space relativeTo) => angle += z;

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
    }

    public class RectTransform : Transform { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
        /// <summary>
        /// Prints only x and y; Unity's Vector3 prints all three components.
        /// </summary>
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new();
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new(1, 0, 0, 1);
        public static Color white => new(1, 1, 1, 1);
        public static Color blue => new(0, 0, 1, 1);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public class SerializeField : Attribute { }
    public enum Space { World, Self }
    public enum KeyCode { Escape }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing; Unity draws the cube in the editor's scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Host.frame * timeScale;
    }

    // Answered from what the host sets; a Down or Up lasts one frame.
    public static class Input
    {
        public static Dictionary<string, float> axes = new();
        public static HashSet<string> down = new(), up = new();
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }

    // Moved by velocity times deltaTime on each fixed step.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    // A box: size times the object's world scale, centred on the object.
    public class Collider2D : Component
    {
        public Vector2 size = new(1, 1);
        public bool isTrigger;
        public Vector2 Size => new(Math.Abs(size.x * transform.lossyScale.x), Math.Abs(size.y * transform.lossyScale.y));
    }

    public static class Physics2D
    {
        public static HashSet<(Collider2D, Collider2D)> ignored = new();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        /// <summary>
        /// The angle is ignored; Unity turns the box by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            Host.All<Collider2D>().FirstOrDefault(c => (layerMask >> c.gameObject.layer & 1) == 1 && Host.Overlap(c.transform.position, c.Size, point, size));
    }

    public class Animator : Component
    {
        Dictionary<string, object> values = new();
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && (bool)v;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float minValue, maxValue = 1;
        float current;
        public float value { get => current; set => current = Math.Max(minValue, Math.Min(value, maxValue)); }
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The switch happens at the end of the frame; a name not on the build list is an error.
        public static void LoadScene(string sceneName) =>
            Host.next = Host.scenes.ContainsKey(sceneName) ? sceneName : throw new ArgumentException($"Scene '{sceneName}' is not in the build list");
    }
}
