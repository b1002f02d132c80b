// Stand-in for the Unity engine: the player loop's internals. Object registry, messages found by
// name by reflection, activation (Awake / OnEnable / OnDisable), destruction, the serializer's
// defaults, Instantiate's deep copy, and the frame itself. Leaves out script execution order,
// prefab assets, and every message the game does not define.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Keeps lists of game objects and behaviours and drives one frame of them: Frame advances
    /// time, calls Start on behaviours not yet started, runs zero or more fixed steps with
    /// FixedUpdate, contacts and body integration, then Update, LateUpdate, coroutines and invokes,
    /// queued destroys and any pending scene load. Messages such as Awake, OnEnable and OnDestroy
    /// are found by name through reflection and cached per type, and an exception one throws is
    /// printed and counted instead of ending the frame. Activation and destruction walk the
    /// transform hierarchy recursively, and later passes skip anything whose destroyed flag
    /// DestroyNow has set. Serialization gives empty values to null serialized fields, and Cloner
    /// builds the copied hierarchy first, then copies component fields with references inside that
    /// hierarchy remapped.
    /// </summary>
    internal static class EngineCore
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static int pendingScene = -1;
        internal static int activeScene;
        internal static bool quitSent;

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
        }

        // Prints an exception thrown by a message, coroutine, invoke or continuation and counts it.
        internal static void Report(Exception e)
        {
            EngineHost.ExceptionCount++;
            List<string> frames = new List<string>();
            foreach (string line in (e.StackTrace ?? "").Split('\n'))
            {
                if (line.Trim().Length > 0 && !line.Contains("System.Reflection.") && !line.Contains("InvokeStub_"))
                {
                    frames.Add(line.TrimEnd());
                }
            }
            string trace = string.Join(Environment.NewLine, frames);
            Debug.Emit("Exception: " + e.GetType().Name + ": " + e.Message + (trace.Length > 0 ? Environment.NewLine + trace : ""), trace, LogType.Exception);
        }

        // Awake the first time, then OnEnable if enabled: an AddComponent on an active object.
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake", null, false);
            }
            if (mb.enabledFlag && !mb.enabledCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Messages.Call(mb, "OnEnable", null, false);
            }
        }

        // The object has just become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy || go.destroyed)
                {
                    return;
                }
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.tf.children.ToArray())
            {
                if (child.go.activeSelfFlag && go.activeInHierarchy)
                {
                    Activate(child.go);
                }
            }
        }

        // The object has just become inactive in the hierarchy (or is about to be destroyed).
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledCalled)
                    {
                        mb.enabledCalled = false;
                        Messages.Call(mb, "OnDisable", null, false);
                    }
                    Scheduler.StopAll(mb);
                }
            }
            foreach (Transform child in go.tf.children.ToArray())
            {
                Deactivate(child.go);
            }
        }

        internal static void SetDontDestroy(GameObject go, bool value)
        {
            go.dontDestroy = value;
            foreach (Transform child in go.tf.children)
            {
                SetDontDestroy(child.go, value);
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Time.timeD + t : double.NegativeInfinity));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                SendDestroy(go);
                Contacts.Forget(go, null);
                if (go.tf.parentTf != null)
                {
                    go.tf.parentTf.children.Remove(go.tf);
                    go.tf.parentTf = null;
                }
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledCalled)
                    {
                        mb.enabledCalled = false;
                        Messages.Call(mb, "OnDisable", null, false);
                    }
                    if (mb.awoken)
                    {
                        Messages.Call(mb, "OnDestroy", null, false);
                    }
                    Scheduler.Forget(mb);
                }
                if (c is Collider2D col)
                {
                    Contacts.Forget(null, col);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
            {
                Messages.Call(obj, "OnDestroy", null, false);
                obj.destroyed = true;
            }
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    Messages.Call(mb, "OnDestroy", null, false);
                }
            }
            foreach (Transform child in go.tf.children.ToArray())
            {
                SendDestroy(child.go);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.tf.children.ToArray())
            {
                MarkDestroyed(child.go);
            }
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    Scheduler.Forget(mb);
                }
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = destroyQueue.Count - 1; i >= 0; i--)
                {
                    if (destroyQueue[i].Key.destroyed)
                    {
                        destroyQueue.RemoveAt(i);
                    }
                    else if (destroyQueue[i].Value <= Time.timeD)
                    {
                        due.Insert(0, destroyQueue[i].Key);
                        destroyQueue.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void LoadScene(int index)
        {
            foreach (GameObject root in Roots())
            {
                if (!root.dontDestroy)
                {
                    DestroyNow(root);
                }
            }
            activeScene = index;
            if (EngineHost.SceneBuilder != null)
            {
                EngineHost.SceneBuilder(index);
            }
        }

        internal static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.tf.parentTf == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && !mb.destroyed && mb.enabledCalled && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    MethodInfo m = Messages.FrameMethods(mb)[0];
                    if (m != null)
                    {
                        Messages.Invoke(mb, m, null);
                    }
                }
            }
        }

        // Update (1), FixedUpdate (2) or LateUpdate (3) to every started, active and enabled behaviour.
        private static void Broadcast(int message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                MethodInfo m = Messages.FrameMethods(mb)[message];
                if (m != null && mb.started && !mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy)
                {
                    Messages.Invoke(mb, m, null);
                }
            }
        }

        internal static void Frame()
        {
            FrameContext.Install();
            Time.Advance();
            RunStarts();
            while (Time.timeScale > 0f && Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-7)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Broadcast(2);
                    Contacts.Step();
                    Rigidbody2D.Integrate();
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            RunStarts();
            Broadcast(1);
            Broadcast(3);
            // Coroutines are resumed here, after LateUpdate; Unity resumes coroutines that yield
            // null after Update and before LateUpdate.
            Scheduler.RunCoroutines();
            Scheduler.RunInvokes();
            FrameContext.Drain();
            RunDestroys();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
                // Objects that removed themselves in Awake (duplicate singletons) go before they start.
                RunDestroys();
            }
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        internal static void ResetAll()
        {
            Contacts.Clear();
            foreach (GameObject root in Roots())
            {
                DestroyNow(root);
            }
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            pendingScene = -1;
            activeScene = 0;
            quitSent = false;
            Scheduler.Clear();
            FrameContext.Clear();
            Input.Clear();
            Time.Clear();
            Physics2D.Clear();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The method named name on t or a base below the engine's classes; argCount -1 takes the
        // first with at most one parameter.
        internal static MethodInfo Find(Type t, string name, int argCount)
        {
            var key = (t, name, argCount);
            if (cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type k = t; k != null && k.Assembly != typeof(Object).Assembly && found == null; k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (argCount < 0 ? n <= 1 : n == argCount))
                    {
                        found = m;
                        break;
                    }
                }
            }
            cache[key] = found;
            return found;
        }

        private static readonly string[] frameNames = { "Start", "Update", "FixedUpdate", "LateUpdate" };
        private static readonly Dictionary<Type, MethodInfo[]> frameCache = new Dictionary<Type, MethodInfo[]>();

        // Start, Update, FixedUpdate and LateUpdate of the behaviour's type, looked up once.
        internal static MethodInfo[] FrameMethods(MonoBehaviour mb)
        {
            if (mb.frameMethods == null)
            {
                Type t = mb.GetType();
                if (!frameCache.TryGetValue(t, out MethodInfo[] methods))
                {
                    methods = new MethodInfo[frameNames.Length];
                    for (int i = 0; i < methods.Length; i++)
                    {
                        methods[i] = Find(t, frameNames[i], 0);
                    }
                    frameCache[t] = methods;
                }
                mb.frameMethods = methods;
            }
            return mb.frameMethods;
        }

        // Calls the message if the object's type has it; an exception is printed and counted.
        internal static void Call(object target, string name, object arg, bool convert)
        {
            MethodInfo m = Find(target.GetType(), name, -1);
            if (m != null)
            {
                Invoke(target, m, Argument(m, arg, convert));
            }
        }

        private static object[] Argument(MethodInfo m, object arg, bool convert)
        {
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                object a = arg;
                if (convert && a != null && !ps[0].ParameterType.IsInstanceOfType(a))
                {
                    try
                    {
                        a = Convert.ChangeType(a, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                    }
                }
                args = new object[] { a };
            }
            return args;
        }

        internal static void Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    Scheduler.Start(mb, routine, null);
                }
            }
            catch (TargetInvocationException e)
            {
                EngineCore.Report(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                EngineCore.Report(e);
            }
        }
    }

    internal static class Serialization
    {
        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !t.IsGenericType;
        }

        // Unity's serializer: null arrays, lists, [Serializable] classes and strings in the
        // serialized fields of game code get empty values.
        internal static void ApplyDefaults(object target)
        {
            ApplyDefaults(target, 0);
        }

        private static void ApplyDefaults(object target, int depth)
        {
            // Defaults stop at a depth of eight here: a [Serializable] class eight levels down is
            // created, but its own fields stay null, while Unity's serializer goes on to a depth
            // of ten.
            if (depth > 7)
            {
                return;
            }
            for (Type k = target.GetType(); k != null && k.Assembly != typeof(Object).Assembly; k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f))
                    {
                        continue;
                    }
                    Type t = f.FieldType;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        if (t == typeof(string))
                        {
                            f.SetValue(target, "");
                        }
                        else if (t.IsArray && t.GetArrayRank() == 1)
                        {
                            f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                        }
                        else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            f.SetValue(target, Activator.CreateInstance(t));
                        }
                        else if (IsSerializableClass(t))
                        {
                            object inner = New(t);
                            ApplyDefaults(inner, depth + 1);
                            f.SetValue(target, inner);
                        }
                    }
                    else if (IsSerializableClass(t))
                    {
                        ApplyDefaults(value, depth + 1);
                    }
                }
            }
        }

        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
        {
            if ((object)original == null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
            {
                Object copy = (Object)Serialization.New(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Shell(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            root.tf.localPosition = source.tf.position;
            root.tf.localRotation = source.tf.rotation;
            if (parent != null)
            {
                if (worldStays)
                {
                    root.tf.SetParent(parent, true);
                }
                else
                {
                    root.tf.localPosition = source.tf.localPosition;
                    root.tf.localRotation = source.tf.localRotation;
                    root.tf.parentTf = parent;
                    parent.children.Add(root.tf);
                    EngineCore.SetDontDestroy(root, parent.go.dontDestroy);
                }
            }
            if (position.HasValue)
            {
                root.tf.position = position.Value;
                root.tf.rotation = rotation.Value;
            }
            if (root.activeInHierarchy)
            {
                EngineCore.Activate(root);
            }
            return original is GameObject ? root : map[original];
        }

        // The copied objects and components, without field values and without messages.
        private static GameObject Shell(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.tf.localPosition = source.tf.localPosition;
            copy.tf.localRotation = source.tf.localRotation;
            copy.tf.localScale = source.tf.localScale;
            if (parent != null)
            {
                copy.tf.parentTf = parent;
                parent.children.Add(copy.tf);
            }
            map[source] = copy;
            map[source.tf] = copy.tf;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).enabledFlag = b.enabledFlag;
                }
                copy.components.Add(cc);
                EngineCore.Register(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.tf.children)
            {
                Shell(child.go, copy.tf, map);
            }
            return copy;
        }

        // Every instance field below the engine's base classes, references into the copied
        // hierarchy remapped, arrays, lists and [Serializable] objects copied.
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // This copies every instance field except delegates, including private fields without
            // SerializeField. Unity's Instantiate carries over only serialized fields and leaves
            // the others at their defaults.
            for (Type k = from.GetType(); k != null && !IsEngineBase(k); k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                    }
                }
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(object);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (value is Array array && t.GetArrayRank() == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (depth < 8 && t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && t.Assembly != typeof(object).Assembly)
            {
                object copy = Serialization.New(t);
                for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                {
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
