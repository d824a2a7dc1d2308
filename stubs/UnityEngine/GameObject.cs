// Stand-in for UnityEngine (Unity 3.5 engine API): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tr;
        internal bool activeFlag = true;
        internal bool inScene;
        internal bool dontDestroyOnLoad;
        private string tagValue = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        // register false: used by Instantiate, which registers the whole clone once it is built.
        internal GameObject(string name, bool register)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            if (register && Engine.templateDepth == 0)
            {
                inScene = true;
                Engine.sceneObjects.Add(this);
            }
        }

        public Transform transform
        {
            get { return tr; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return tagValue; }
            // Any string is kept as the tag in this stub, unlike Unity, which raises an error when
            // the tag is not defined in the project's tag list.
            set { tagValue = value; }
        }

        public bool active
        {
            get { return activeFlag; }
            set { SetActiveSelf(value); }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public void SetActiveRecursively(bool state)
        {
            SetActiveSelf(state);
            foreach (Transform child in tr.children.ToArray())
            {
                if (!child.go.isDestroyed)
                {
                    child.go.SetActiveRecursively(state);
                }
            }
        }

        internal void SetActiveSelf(bool value)
        {
            if (activeFlag == value || isDestroyed)
            {
                return;
            }
            activeFlag = value;
            if (!inScene)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.isDestroyed || activeFlag != value)
                {
                    continue;
                }
                if (value)
                {
                    mb.Activate();
                }
                else
                {
                    mb.Deactivate();
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Engine.sceneObjects)
                {
                    if (go.activeFlag && go.tr.parentTr == null && go.name == rootName)
                    {
                        Transform t = slash < 0 ? go.tr : go.tr.Find(path.Substring(slash + 1));
                        if (t != null && t.go.activeFlag)
                        {
                            return t.go;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in Engine.sceneObjects)
            {
                if (go.activeFlag && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// A tag that is not defined simply finds nothing and gives null in this stub, whereas
        /// Unity throws an exception for a tag missing from the project's tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.sceneObjects)
            {
                if (go.activeFlag && go.tagValue == tag)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, where Unity throws an exception
        /// instead.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.sceneObjects)
            {
                if (go.activeFlag && go.tagValue == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return tr;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.requiredType) == null)
                {
                    AddComponent(ConcreteType(req.requiredType));
                }
            }
            Component c = (Component)Activator.CreateInstance(ConcreteType(componentType), true);
            c.go = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && inScene)
            {
                Engine.behaviours.Add(mb);
                mb.Activate();
            }
            return c;
        }

        private static Type ConcreteType(Type type)
        {
            if (type == typeof(Collider))
            {
                return typeof(BoxCollider);
            }
            if (type == typeof(Renderer))
            {
                return typeof(MeshRenderer);
            }
            return type;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(typeof(T), false, true, found);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            Collect(type, true, false, found);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            Collect(typeof(T), true, includeInactive, found);
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, true, includeInactive, found);
            return found.ToArray();
        }

        private void Collect<T>(Type type, bool children, bool includeInactive, List<T> found) where T : Component
        {
            if (includeInactive || activeFlag)
            {
                foreach (Component c in components)
                {
                    if (!c.isDestroyed && type.IsInstanceOfType(c))
                    {
                        found.Add((T)c);
                    }
                }
            }
            if (children)
            {
                foreach (Transform child in tr.children)
                {
                    child.go.Collect(type, true, includeInactive, found);
                }
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private bool Deliver(string methodName, object value)
        {
            if (!activeFlag || isDestroyed)
            {
                return false;
            }
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.isDestroyed)
                {
                    found |= Engine.SendMessageTo(mb, methodName, value);
                }
            }
            return found;
        }
    }
}
