// Stand-in for UnityEngine (Unity 3.5 engine API): Object, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        internal bool isDestroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        internal static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.isDestroyed;
        }

        // Instantiate of an asset (texture, material...): a shallow copy.
        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.isDestroyed = false;
            return copy;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (c != null)
            {
                go = c.gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.FindObjects(type, false);
        }

        public static Object[] FindSceneObjectsOfType(Type type)
        {
            return Engine.FindObjects(type, false);
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go != null ? go.transform : null; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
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

        internal override string GetName()
        {
            return go != null ? go.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (go != null)
            {
                go.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return go != null ? go.GetComponent<T>() : null;
        }

        public Component GetComponent(Type type)
        {
            return go != null ? go.GetComponent(type) : null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return go != null ? go.GetComponents<T>() : new T[0];
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return go != null ? go.GetComponentInChildren<T>() : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return go != null ? go.GetComponentsInChildren<T>() : new T[0];
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return go != null ? go.GetComponentsInChildren<T>(includeInactive) : new T[0];
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return go != null ? go.GetComponentsInChildren(type, includeInactive) : new Component[0];
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            go.SendMessage(methodName, value, options);
        }

        // Copies the component's own data onto a clone made by Instantiate (built-in components).
        internal virtual void CopyTo(Component clone)
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                OnEnabledChanged();
            }
        }

        internal virtual void OnEnabledChanged()
        {
        }

        internal override void CopyTo(Component clone)
        {
            ((Behaviour)clone).enabledFlag = enabledFlag;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal override void OnEnabledChanged()
        {
            if (go == null || !go.inScene || isDestroyed || !awoken || !go.activeFlag)
            {
                return;
            }
            if (enabledFlag && !live)
            {
                live = true;
                Engine.SendMessageTo(this, "OnEnable", null);
            }
            else if (!enabledFlag && live)
            {
                live = false;
                Engine.SendMessageTo(this, "OnDisable", null);
            }
        }

        // Runs Awake (first time) and OnEnable as Unity does when the object becomes active.
        internal void Activate()
        {
            if (isDestroyed || go == null || !go.inScene || !go.activeFlag)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Engine.SendMessageTo(this, "Awake", null);
            }
            if (enabledFlag && !live && !isDestroyed && go.activeFlag)
            {
                live = true;
                Engine.SendMessageTo(this, "OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            StopAllCoroutines();
            if (live)
            {
                live = false;
                Engine.SendMessageTo(this, "OnDisable", null);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator routine = method.Invoke(this, args) as IEnumerator;
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.methodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.Stop();
            }
        }
    }
}
