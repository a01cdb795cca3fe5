// Stand-in of Unity's engine: game objects and their components, with only the members that the
// scripts call. A child's transform moves with its parent; there is no rotation or scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            FrameLoop.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Only the flag changes here, and no OnEnable or OnDisable message is sent, as Unity would
        /// send.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Only the object's own flag is checked here, so a child of an inactive parent is still
        /// found, unlike in Unity.
        /// </summary>
        public static GameObject Find(string name) => FrameLoop.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            FrameLoop.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, unlike Unity, which skips them by default.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            T found = GetComponent<T>();
            foreach (var child in FrameLoop.objects)
                if (found == null && child.transform.parent == transform)
                    found = child.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        Vector3 localPosition;
        Transform parentTransform;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // Keeps the world position, as Unity does.
        public Transform parent
        {
            get => parentTransform;
            set { var world = position; parentTransform = value; position = world; }
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => FrameLoop.StartCoroutine(routine);
    }

    public class Camera : Component
    {
        // The first camera made.
        public static Camera main => FrameLoop.objects.SelectMany(o => o.components).OfType<Camera>().FirstOrDefault();
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }
}
