// A plain stand-in for Unity's engine: scene objects, components and behaviours, with only the
// members that the game, host/ and the tests call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Takes the object out of the scene at once: it is deactivated and leaves its parent.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed here, and it is deactivated and detached at once.
            // Unity's Destroy also accepts components and removes the object at the end of the
            // frame.
            GameObject gameObject = (GameObject)obj;
            gameObject.SetActive(false);
            gameObject.transform.SetParent(null);
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        private bool m_Active = true;
        private readonly List<Component> m_Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            m_Active = value;
            Engine.Sync(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            m_Components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                // Only registered here; Awake waits for Engine.Sync. Unity sends Awake and
                // OnEnable as soon as AddComponent puts a behaviour on an active object.
                Engine.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag
        {
            get => gameObject.tag;
            // Any string is accepted, unlike Unity, which throws for a tag not defined in the
            // project.
            set => gameObject.tag = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public int childCount => m_Children.Count;

        /// <summary>
        /// Throws past the last child, as Unity does.
        /// </summary>
        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform value)
        {
            parent?.m_Children.Remove(this);
            parent = value;
            value?.m_Children.Add(this);
        }
    }

    /// <summary>
    /// Its messages (Awake, OnEnable, Start, Update, OnDisable, OnApplicationQuit) are found by
    /// name, also on private methods, and sent by Engine.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool m_Awake;
        internal bool m_On;
        internal bool m_Started;

        public void StartCoroutine(string methodName)
        {
            StartCoroutine(methodName, null);
        }

        public void StartCoroutine(string methodName, object value)
        {
            Engine.StartCoroutine(this, methodName, value);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutine(this, methodName);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }
}
