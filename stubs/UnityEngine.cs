// Stand-in for the Unity engine: only the members the game's scripts call, plus UnityPlayer, the
// host's part (loading a scene, starting and updating its behaviours frame by frame).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = System.Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// A seed starts System.Random's sequence, not Unity's, so the same seed gives other
        /// numbers than in Unity.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public class Object
    {
        public string name { get; set; }

        public override string ToString() => name;

        /// <summary>
        /// Copies a prefab (or any game object) into the scene as a new root; the copy's references to the
        /// original's own objects and components point at their copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original.transform, null, map).gameObject;
            foreach (var clone in map.Values)
            {
                if (!(clone is Component) || clone is Transform) continue;
                for (var type = clone.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(clone) is Object value && map.TryGetValue(value, out var mapped))
                        {
                            field.SetValue(clone, mapped);
                        }
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            UnityPlayer.roots.Add(copy);
            return copy;
        }

        static Transform Copy(Transform original, Transform parent, Dictionary<Object, Object> map)
        {
            var gameObject = new GameObject(original.gameObject.name, parent) { active = original.gameObject.active };
            gameObject.transform.localPosition = original.localPosition;
            gameObject.transform.localScale = original.localScale;
            map[original.gameObject] = gameObject;
            map[original] = gameObject.transform;
            foreach (var component in original.gameObject.components)
            {
                // MemberwiseClone copies every field, private ones and the started flag included,
                // and shares lists and arrays with the original. Unity copies only serialized
                // fields, gives the copy its own lists, and runs Start on each new copy.
                var clone = (Component)component.MemberwiseClone();
                gameObject.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in original)
            {
                Copy(child, gameObject.transform, map);
            }
            return gameObject.transform;
        }

        /// <summary>Takes a root object out of the scene; null is ignored.</summary>
        public static void Destroy(Object obj)
        {
            // Only a root game object is taken out, at once; a child object or a component is left
            // untouched. Unity destroys any object or component, at the end of the frame.
            if (obj is GameObject gameObject)
            {
                UnityPlayer.roots.Remove(gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            transform = new Transform { gameObject = this, parent = parent };
            parent?.children.Add(transform);
        }

        public bool activeSelf => active;

        /// <summary>
        /// Only flips the flag: no OnEnable or OnDisable runs, unlike Unity, and UnityPlayer never
        /// calls Awake either.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>The first active object in the scene with this name, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (var gameObject in UnityPlayer.ActiveObjects())
            {
                if (gameObject.name == name) return gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Positions add up from the parent's; rotation and the parent's scale are left out.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform Find(string name)
        {
            foreach (var child in children)
            {
                if (child.gameObject.name == name) return child;
            }
            return null;
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }

    /// <summary>The scene's orthographic camera: size 5 at (0, 0, -10), on a 1920 x 1080 screen.</summary>
    public class Camera : Component
    {
        public static Camera main { get; } = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3((position.x - 960f) / 108f, (position.y - 540f) / 108f, position.z - 10f);
    }

    /// <summary>
    /// The host's part of the Unity player: the loaded scene, and the frames that start and update its
    /// behaviours and advance the tweens.
    /// </summary>
    public static class UnityPlayer
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>Loads a scene of these root objects; tweens of an earlier scene are dropped.</summary>
        public static void Load(params GameObject[] scene)
        {
            roots.Clear();
            roots.AddRange(scene);
            DG.Tweening.DOTween.tweens.Clear();
        }

        /// <summary>The active objects of the scene, parents before their children.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                var transform = stack.Pop();
                if (!transform.gameObject.active) continue;
                yield return transform.gameObject;
                for (int i = transform.children.Count - 1; i >= 0; i--) stack.Push(transform.children[i]);
            }
        }

        /// <summary>
        /// One frame: Start for each active behaviour not yet started, Update for each, then the tweens.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = new List<MonoBehaviour>();
            foreach (var gameObject in ActiveObjects())
            {
                foreach (var component in gameObject.components)
                {
                    if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
            DG.Tweening.DOTween.Update(deltaTime);
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)?.Invoke(behaviour, null);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public int pointerId;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    // The scripts import this namespace and call nothing in it.
    internal class Graphic
    {
    }
}
