// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and
// ScriptableObject, with the life cycle messages, Destroy, Instantiate (a reflective deep copy of a
// hierarchy) and the serializer's defaults. Leaves out instance ids beyond a counter, hide flags,
// the asset database and every editor-only member.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class Object
    {
        private static int nextId;
        private readonly int id = ++nextId;
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return Same(this, other as Object);
        }

        public override int GetHashCode()
        {
            return id;
        }

        private static bool Same(Object a, Object b)
        {
            bool aNull = (object)a == null;
            bool bNull = (object)b == null;
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return a.destroyed;
            }
            if (aNull)
            {
                return b.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Same(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !Same(a, b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            EngineCore.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Unity keeps only root objects, and for a child or a child's component it logs a
                // warning and leaves the object to be unloaded with the scene; this stub marks the
                // child's whole root hierarchy instead.
                EngineCore.SetDontDestroy(go.transform.root.gameObject, true);
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, parent, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation, null, true);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation, parent, true);
        }

        /// <summary>
        /// Only components are scanned here, so FindFirstObjectByType&lt;GameObject&gt;() gives
        /// null in this stub, whereas Unity returns an active GameObject.
        /// </summary>
        public static T FindFirstObjectByType<T>() where T : Object
        {
            foreach (GameObject go in EngineCore.objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T found && !c.destroyed)
                        {
                            return found;
                        }
                    }
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool activeSelfFlag = true;
        internal bool dontDestroy;
        private string tagName = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tf = new Transform();
            tf.go = this;
            components.Add(tf);
            EngineCore.objects.Add(this);
        }

        public Transform transform
        {
            get
            {
                Check();
                return tf;
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is accepted here, and null becomes Untagged; Unity throws when the tag is
            // not defined in the project's tag list.
            set { tagName = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            return tagName == tag;
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (tf.parentTf == null || tf.parentTf.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            Check();
            if (activeSelfFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (now && !was)
            {
                EngineCore.Activate(this);
            }
            else if (was && !now)
            {
                EngineCore.Deactivate(this);
            }
        }

        internal void Check()
        {
            if (destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Check();
            // RequireComponent attributes are ignored here, so no required components are added
            // alongside; Unity's AddComponent adds them first.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            Serialization.ApplyDefaults(c);
            components.Add(c);
            EngineCore.Register(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                EngineCore.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            Check();
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            Check();
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.tf.children)
            {
                Collect(child.go, includeInactive, found);
            }
        }

        internal T GetComponentInParent<T>()
        {
            Check();
            for (Transform t = tf; t != null; t = t.parentTf)
            {
                T found = t.go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineCore.objects)
            {
                if (!go.destroyed && go.tagName == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            if (!destroyed && activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed && Messages.Find(mb.GetType(), methodName, -1) != null)
                    {
                        received = true;
                        Messages.Call(mb, methodName, value, true);
                    }
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get
            {
                CheckAlive();
                return go;
            }
        }

        public Transform transform
        {
            get
            {
                CheckAlive();
                return go.tf;
            }
        }

        internal void CheckAlive()
        {
            if (destroyed || go == null)
            {
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            }
        }

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set
            {
                if (go != null)
                {
                    go.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            return gameObject.TryGetComponent(out component);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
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
                if (this is MonoBehaviour mb && !destroyed && go != null && go.activeInHierarchy && mb.awoken)
                {
                    if (value && !mb.enabledCalled)
                    {
                        mb.enabledCalled = true;
                        Messages.Call(mb, "OnEnable", null, false);
                    }
                    else if (!value && mb.enabledCalled)
                    {
                        mb.enabledCalled = false;
                        Messages.Call(mb, "OnDisable", null, false);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && !destroyed && go != null && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;
        internal System.Reflection.MethodInfo[] frameMethods;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!Scheduler.CanStart(this))
            {
                return null;
            }
            System.Reflection.MethodInfo m = Messages.Find(GetType(), methodName, -1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                EngineCore.Report(e.InnerException ?? e);
                return null;
            }
            return Scheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Scheduler.Stop(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Scheduler.Stop(this, methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Scheduler.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scheduler.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Scheduler.CancelInvoke(this, methodName);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.ApplyDefaults(so);
            Messages.Call(so, "Awake", null, false);
            Messages.Call(so, "OnEnable", null, false);
            return so;
        }
    }
}
