// Stand-in for Unity: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour) and its lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These attribute classes derive straight from Attribute, and their constructors discard their
    /// arguments. In Unity, Header, Range, Tooltip, TextArea, Multiline and Space derive from
    /// PropertyAttribute and keep their arguments in public fields such as header, min, max,
    /// tooltip, minLines, maxLines, lines and height.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// Nothing in this stub reads this attribute, so AddComponent here adds a second component of a
    /// type that carries it. Unity refuses to add that second component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    public class Object
    {
        static int s_NextId;
        [NonSerialized] internal int m_InstanceID = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return m_InstanceID; }
        public override string ToString() { return m_Name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return m_InstanceID; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        internal static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) PlayerLoop.DestroyLater(obj, t);
            else PlayerLoop.s_PendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so any object is destroyed at once. Unity refuses to
        /// destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_Persistent = true;
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent, false, null, null); }
        /// <summary>
        /// instantiateInWorldSpace reaches Engine.Clone, which never reads worldStays. With a
        /// parent, the copy always keeps the original's local position, rotation and scale under
        /// the new parent, which Unity does only for false. For true, Unity keeps the original's
        /// world position and rotation instead.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Engine.Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, true, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.FindAll(type)).ToArray(); }

        internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.m_InstanceID = ++s_NextId; return o; }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_Active = true;
        [NonSerialized] internal bool m_InScene;
        [NonSerialized] internal bool m_Persistent;
        /// <summary>
        /// A plain field, so any int is accepted. Unity's layer setter accepts only values from 0
        /// to 31 and logs an error for anything else.
        /// </summary>
        public int layer;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            bool rect = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_InScene = !Prefab.s_Building;
            if (m_InScene) Engine.s_Roots.Add(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(bool raw) { }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted and stored, and CompareTag is a plain string comparison. In
        /// Unity, setting a tag that is not defined in the tag manager throws, and CompareTag on an
        /// undefined tag logs an error.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_Active) return false;
                return m_InScene && !m_Destroyed;
            }
        }
        public bool isStatic { get; set; }
        public SceneManagement.Scene scene { get { return m_Persistent ? SceneManagement.SceneManager.s_DontDestroyScene : SceneManagement.SceneManager.GetActiveScene(); } }

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_Active = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) Engine.SwapToRectTransform(this);
                return m_Transform;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            Engine.InitSerializedDefaults(c);
            m_Components.Add(c);
            if (activeInHierarchy) Engine.AwakeAndEnable(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (c.GetType().Name == type && !c.m_Destroyed) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { List<T> list = new List<T>(); Engine.Collect(this, typeof(T), false, true, list); return list.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); Engine.Collect(this, typeof(T), false, true, results); }
        public Component[] GetComponents(Type type) { List<Component> list = new List<Component>(); Engine.Collect(this, type, false, true, list); return list.ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Engine.Collect(this, typeof(T), true, includeInactive, list);
            return list.Count > 0 ? list[0] : default(T);
        }
        public Component GetComponentInChildren(Type type) { List<Component> list = new List<Component>(); Engine.Collect(this, type, true, false, list); return list.Count > 0 ? list[0] : null; }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> list = new List<T>(); Engine.Collect(this, typeof(T), true, includeInactive, list); return list.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); Engine.Collect(this, typeof(T), true, false, results); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy && t.gameObject.m_InScene) continue;
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy || !t.gameObject.m_InScene) Engine.Collect(t.m_GameObject, typeof(T), false, true, list);
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (!c.m_Destroyed && Engine.Call(c, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// options is ignored: every GameObject in the chain is messaged with DontRequireReceiver,
        /// so no error is logged even when nothing receives the message. Unity logs an error under
        /// RequireReceiver when no receiver is found.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent) t.m_GameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// options is passed down to the children, but each level messages its own components with
        /// DontRequireReceiver, so no error is ever logged. Unity logs an error under
        /// RequireReceiver when no receiver is found. An inactive object returns before anything is
        /// sent.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in m_Transform.m_Children.ToArray()) child.m_GameObject.BroadcastMessage(methodName, parameter, options);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.s_Roots)
                {
                    if (root.m_Name != parts[0] || !root.activeInHierarchy) continue;
                    Transform t = parts.Length > 1 ? root.m_Transform.Find(parts[1]) : root.m_Transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.AllSceneObjects(false))
                if (go.m_Name == name) return go;
            return null;
        }
        /// <summary>
        /// The result has only a Transform and takes the enum name, for example "Cube". Unity's
        /// CreatePrimitive also adds a MeshFilter, a MeshRenderer and a matching collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllSceneObjects(false))
                if (go.m_Tag == tag) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.AllSceneObjects(false))
                if (go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledCalled;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return m_GameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { m_GameObject.GetComponentsInChildren(results); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return m_GameObject.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy) return;
                if (value) Engine.AwakeAndEnable(this);
                else Engine.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return PlayerLoop.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, c => c.m_Routine == routine); }
        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, c => c.m_MethodName == methodName); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.s_Invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { PlayerLoop.s_Invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public bool IsInvoking() { return PlayerLoop.s_Invokes.Exists(i => i.owner == this); }
        public bool IsInvoking(string methodName) { return PlayerLoop.s_Invokes.Exists(i => i.owner == this && i.method == methodName); }
    }

    // Stand-in API: objects made inside `using (Prefab.Build())` are prefabs: outside the scene, no lifecycle, not found.
    public static class Prefab
    {
        [ThreadStatic] internal static bool s_Building;
        public static IDisposable Build() { bool was = s_Building; s_Building = true; return new Scope(() => s_Building = was); }
        sealed class Scope : IDisposable { readonly Action m_End; public Scope(Action end) { m_End = end; } public void Dispose() { m_End(); } }
    }

    // The engine's bookkeeping: scene roots, live components, lifecycle calls by reflection, destroy and clone.
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<Component> s_Live = new List<Component>();
        static int s_Suspend;
        static readonly List<Component> s_Pending = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        // Calls a message on a component; false when it has no such method.
        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && c is MonoBehaviour mb) PlayerLoop.StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
            catch (ArgumentException e) { Debug.LogException(e, c); }
            return true;
        }

        internal static void Suspend() { s_Suspend++; }
        internal static void Resume()
        {
            if (--s_Suspend > 0) return;
            while (s_Pending.Count > 0)
            {
                Component[] batch = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (Component c in batch)
                    if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) AwakeAndEnable(c);
            }
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (s_Suspend > 0) { s_Pending.Add(c); return; }
            if (c.m_Destroyed) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                s_Live.Add(c);
                Call(c, "Awake");
            }
            if (c.m_Destroyed || (c is Behaviour b && !b.m_Enabled) || c.m_EnabledCalled || !c.m_GameObject.activeInHierarchy) return;
            c.m_EnabledCalled = true;
            Call(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.m_EnabledCalled) return;
            c.m_EnabledCalled = false;
            Call(c, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) AwakeAndEnable(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_Active && go.activeInHierarchy) Activate(child.m_GameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) PlayerLoop.StopCoroutines(mb, r => true);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_Active) Deactivate(child.m_GameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyNow(child.m_GameObject);
                foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
                go.m_Destroyed = true;
                Transform parent = go.m_Transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.m_Transform);
                else s_Roots.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                Disable(c);
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Awoken) Call(c, "OnDestroy");
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.StopCoroutines(mb, r => true);
                PlayerLoop.s_Invokes.RemoveAll(i => i.owner == mb);
            }
        }

        internal static IEnumerable<GameObject> AllSceneObjects(bool includeInactive)
        {
            foreach (GameObject root in s_Roots.ToArray())
                foreach (GameObject go in Walk(root, includeInactive)) yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go.m_Destroyed || (!includeInactive && !go.m_Active)) yield break;
            yield return go;
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                foreach (GameObject g in Walk(child.m_GameObject, includeInactive)) yield return g;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(GameObject) == type)
            {
                foreach (GameObject go in AllSceneObjects(false)) yield return go;
                yield break;
            }
            foreach (GameObject go in AllSceneObjects(false))
                foreach (Component c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
        }

        internal static void Collect<T>(GameObject go, Type type, bool children, bool includeInactive, List<T> list)
        {
            if (go.m_InScene && !includeInactive && !go.activeInHierarchy && children) return;
            foreach (Component c in go.m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add((T)(object)c);
            if (!children) return;
            foreach (Transform child in go.m_Transform.m_Children)
                if (includeInactive || child.m_GameObject.m_Active) Collect(child.m_GameObject, type, true, includeInactive, list);
        }

        internal static void SwapToRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            rt.m_Children = old.m_Children;
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // Serialized-field defaults: null lists, arrays, strings and [Serializable] classes are created empty, as Unity does.
        internal static void InitSerializedDefaults(object target, int depth = 0)
        {
            Type type = target.GetType();
            if (type.Assembly == s_EngineAssembly || depth > 7) return;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && IsSerializableType(ft.GetElementType())) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft) && IsSerializableType(ft.GetGenericArguments()[0])) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (IsPlainSerializable(ft) && ft != type)
                    {
                        object value = NewPlain(ft);
                        InitSerializedDefaults(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(YieldInstruction).IsAssignableFrom(t) && !typeof(IEnumerator).IsAssignableFrom(t)
                && (t.IsSerializable || t.Assembly == s_EngineAssembly) && t != typeof(string) && !t.IsArray && !t.IsGenericType;
        }
        static bool IsSerializableType(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || IsPlainSerializable(t);
        }
        static object NewPlain(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Instantiate: a deep copy of the hierarchy and of each component's serialized fields; inner references re-pointed.
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null)
            {
                // For an object that is neither a GameObject nor a Component, the copy is
                // member-wise, so lists, arrays and other reference fields stay shared with the
                // original. Unity's Instantiate copies the serialized data of such an object, for
                // example a ScriptableObject, into an independent instance.
                Object asset = original.ShallowCopy();
                asset.m_Name = original.m_Name + "(Clone)";
                return asset;
            }
            Suspend();
            try
            {
                Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                GameObject copy = CloneHierarchy(src, map);
                foreach (KeyValuePair<object, object> pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
                copy.m_Name = src.m_Name + "(Clone)";
                Transform ct = copy.m_Transform;
                if (parent == null)
                {
                    ct.m_LocalPosition = src.m_Transform.position;
                    ct.m_LocalRotation = src.m_Transform.rotation;
                }
                bool inScene = parent != null ? parent.m_GameObject.m_InScene : !Prefab.s_Building;
                foreach (GameObject g in Walk(copy, true)) g.m_InScene = inScene;
                if (parent != null)
                {
                    ct.m_Parent = parent;
                    parent.m_Children.Add(ct);
                }
                else if (inScene) s_Roots.Add(copy);
                if (position.HasValue) ct.position = position.Value;
                if (rotation.HasValue) ct.rotation = rotation.Value;
                if (copy.activeInHierarchy) Activate(copy);
                return original is GameObject ? copy : (Object)map[original];
            }
            finally { Resume(); }
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(true);
            go.m_Name = src.m_Name;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_Active = src.m_Active;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component n;
                if (c is Transform st)
                {
                    Transform nt = st is RectTransform ? new RectTransform() : new Transform();
                    nt.m_GameObject = go;
                    st.CopyLocalTo(nt);
                    go.m_Transform = nt;
                    n = nt;
                }
                else
                {
                    n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.m_GameObject = go;
                    if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                }
                go.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed || child.m_GameObject.m_Destroyed) continue;
                GameObject cc = CloneHierarchy(child.m_GameObject, map);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            bool engine = from.GetType().Assembly == s_EngineAssembly;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsLiteral) continue;
                    bool ownEngineField = f.DeclaringType.Assembly == s_EngineAssembly;
                    if (!ownEngineField && !IsSerialized(f)) continue;
                    object value = f.GetValue(from);
                    if (!ownEngineField && value != null && !IsSerializableValue(f.FieldType)) continue;
                    f.SetValue(to, CloneValue(value, map, depth, ownEngineField || engine));
                }
        }

        static bool IsSerializableValue(Type t)
        {
            if (IsSerializableType(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            return IsList(t) && IsSerializableType(t.GetGenericArguments()[0]);
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth, bool engine)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array a)
            {
                if (a.Rank != 1) return engine ? a.Clone() : null;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1, engine), i);
                return na;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CloneValue(item, map, depth + 1, engine));
                return list;
            }
            if (depth < 10 && IsPlainSerializable(t))
            {
                object copy = NewPlain(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return engine ? value : null;
        }
    }
}
