// Stand-in for the game engine (UnityEngine): only the members that src/ and the console host call.
// The scene is a list of root objects; prefabs are objects kept out of it. It draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // An object tests true while it exists.
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        /// <summary>
        /// Copies the original with its components and children, points references inside the
        /// original at their copies, gives each Renderer its own material and places the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = original.copy(copies);
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object copied))
                        {
                            field.SetValue(component, copied);
                        }
                    }
                }
            }
            copy.transform.position = position;
            return copy;
        }

        // Takes a game object and its children out of the scene at once.
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                GameObject.scene.Remove(gameObject);
                foreach (GameObject part in gameObject.tree(false))
                {
                    part.destroyed = true;
                    part.components.ForEach(component => component.destroyed = true);
                }
            }
        }

        // The components of type T on active objects in the scene.
        public static T[] FindObjectsOfType<T>()
        {
            return GameObject.scene.SelectMany(root => root.tree(true)).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        // The root objects of the scene.
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        // Finds an active object in the scene by name; prefabs are not in the scene.
        public static GameObject Find(string name)
        {
            return scene.SelectMany(root => root.tree(true)).FirstOrDefault(g => g.name == name);
        }

        // This object and its children, or only the active ones and theirs.
        internal IEnumerable<GameObject> tree(bool activeOnly)
        {
            if (activeOnly && !activeSelf) yield break;
            yield return this;
            foreach (Transform child in transform.children)
            {
                foreach (GameObject g in child.gameObject.tree(activeOnly)) yield return g;
            }
        }

        internal GameObject copy(Dictionary<Object, Object> copies)
        {
            var g = new GameObject(name) { activeSelf = activeSelf };
            copies[this] = g;
            copies[transform] = g.transform;
            g.transform.position = transform.position;
            g.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1))
            {
                Component copied = component.copy(g);
                copies[component] = copied;
                g.components.Add(copied);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.copy(copies).transform.SetParent(g.transform);
            }
            return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        internal virtual Component copy(GameObject owner)
        {
            var component = (Component)MemberwiseClone();
            component.gameObject = owner;
            return component;
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            GameObject.scene.Remove(gameObject);
            newParent.children.Add(this);
        }
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        internal override Component copy(GameObject owner)
        {
            var renderer = (Renderer)base.copy(owner);
            renderer.material = new Material { color = material.color };
            return renderer;
        }
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color yellow => new Color(1, 1, 0, 1);
    }

    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z);

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public record struct Ray(Vector3 origin, Vector3 direction);

    /// <summary>
    /// An orthographic camera looking along +z with one world unit a screen pixel: the screen
    /// point (0, 0) lies at the camera's own x and y.
    /// </summary>
    public class Camera : Component
    {
        // The first camera in the scene.
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        public Ray ScreenPointToRay(Vector2 point)
        {
            Vector3 at = gameObject.transform.position;
            return new Ray(new Vector3(at.x + point.x, at.y + point.y, at.z), new Vector3(0, 0, 1));
        }
    }

    public class Collider2D : Component { }

    // A box centred on its object, size times the object's scale.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // The hit of the nearest active 2D collider on the ray; none when it misses them all.
        public static RaycastHit2D GetRayIntersection(Ray ray)
        {
            var hit = new RaycastHit2D();
            float nearest = float.PositiveInfinity;
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                Transform t = box.gameObject.transform;
                float distance = (t.position.z - ray.origin.z) / ray.direction.z;
                float x = ray.origin.x + distance * ray.direction.x - t.position.x;
                float y = ray.origin.y + distance * ray.direction.y - t.position.y;
                if (distance >= 0 && distance < nearest
                    && Math.Abs(x) <= box.size.x * t.localScale.x / 2 && Math.Abs(y) <= box.size.y * t.localScale.y / 2)
                {
                    nearest = distance;
                    hit.collider = box;
                }
            }
            return hit;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Environment.Exit(0);
    }

    public class SerializeField : Attribute { }
}
