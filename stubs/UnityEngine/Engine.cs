// Stand-in for the Unity engine player's runtime: it holds the scene's objects, sends the engine's
// messages (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy,
// OnLevelWasLoaded), runs coroutines and Invoke, copies objects for Instantiate, and loads the
// scenes and resources that the host program registers. Not part of Unity's API: the host drives
// it through Engine.Configure, RegisterScene, RegisterPrefab, RegisterResource, LoadFirstScene and Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Implemented by the engine's own components that act each frame or each fixed step.</summary>
    internal interface IEngineTick { void Tick(float dt); }
    internal interface IFixedTick { void FixedTick(float dt); }

    public static class Engine
    {
        // ---- settings -------------------------------------------------------------------------
        public const float FrameTime = 0.02f;
        public static string PrefsFile { get; private set; }
        public static bool EchoLog;
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Starts a fresh engine: no objects, no scenes, time zero, the given prefs file and seed.</summary>
        public static void Configure(string prefsFile, int seed)
        {
            foreach (GameObject go in s_Objects.ToArray()) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Behaviours.Clear(); s_Ticking.Clear(); s_FixedTicking.Clear();
            s_PendingStart.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
            s_Scenes.Clear(); s_SceneOrder.Clear(); s_Resources.Clear(); s_ResourceCache.Clear();
            s_PendingLoad = null; s_PendingOp = null; s_LoadedOnce = false;
            Errors.Clear(); GuiText.Clear(); s_Loading = 0;
            ActiveSceneName = ""; ActiveSceneIndex = 0;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            QualitySettings.Reset();
            AudioListener.volume = 1f;
            Random.Seed(seed);
            PrefsFile = prefsFile;
            PlayerPrefs.Load();
            Application.s_Quit = false;
        }

        // ---- registry -------------------------------------------------------------------------
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Component> s_Ticking = new List<Component>();
        static readonly List<Component> s_FixedTicking = new List<Component>();
        static readonly List<GameObject> s_CreatedWhileLoading = new List<GameObject>();
        static int s_Loading, s_Suspend;
        static bool Quiet { get { return s_Loading > 0 || s_Suspend > 0; } }
        internal static bool BuildingAsset;

        internal static void Register(GameObject go)
        {
            if (go.m_IsAsset) return;
            s_Objects.Add(go);
            if (s_Loading > 0 && s_Suspend == 0) s_CreatedWhileLoading.Add(go);
        }

        /// <summary>The scene's live game objects, inactive ones too, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed) yield return go;
        }
        public static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in SceneObjects()) if (go.transform.m_Parent == null) yield return go;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>The object's path of names from its root, joined by '/'.</summary>
        public static string PathOf(GameObject go)
        {
            string p = go.name;
            for (Transform t = go.transform.m_Parent; t != null; t = t.m_Parent) p = t.name + "/" + p;
            return p;
        }

        /// <summary>Finds a scene object by its path of names from the root, inactive ones too.</summary>
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject root in Roots())
            {
                if (root.name != parts[0]) continue;
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // ---- components -----------------------------------------------------------------------
        internal static Component AddComponent(GameObject go, Type type)
        {
            // Only the first type named by each RequireComponent is added here. Unity's attribute
            // can name up to three types, and it adds every one of them that is missing.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) SwapToRect(go);
                return go.m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            FillDefaults(c, c.GetType(), 0);
            Track(c);
            if (!Quiet && go.activeInHierarchy) Wake(c);
            return c;
        }

        static void SwapToRect(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        static void Track(Component c)
        {
            if (c.m_GameObject.m_IsAsset) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) s_Behaviours.Add(mb);
            if (c is IEngineTick) s_Ticking.Add(c);
            if (c is IFixedTick) s_FixedTicking.Add(c);
        }

        static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) { c.OnEngineEnable(); return; }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMethod(mb, "Awake", null, false);
            }
            if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableCalled = true;
                CallMethod(mb, "OnEnable", null, false);
            }
            if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; s_PendingStart.Add(mb); }
        }

        /// <summary>Awake and OnEnable for everything below go that is active.</summary>
        static void Activate(GameObject go)
        {
            foreach (Transform t in go.transform.Walk(false).ToArray())
                foreach (Component c in t.m_GameObject.m_Components.ToArray())
                    if (!c.m_Destroyed && t.m_GameObject.activeInHierarchy) Wake(c);
        }

        /// <summary>The objects of t's tree that are active themselves, taken before a change deactivates them.</summary>
        static List<GameObject> ActiveTree(Transform t) { return t.Walk(false).Select(x => x.m_GameObject).ToList(); }

        static void Deactivate(List<GameObject> wereActive)
        {
            foreach (GameObject g in wereActive)
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) { c.OnEngineDisable(); continue; }
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
        }

        /// <summary>OnDisable, once for each OnEnable.</summary>
        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnableCalled) return;
            mb.m_EnableCalled = false;
            CallMethod(mb, "OnDisable", null, false);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            if (go.m_IsAsset || Quiet || go.m_Destroyed) { go.m_ActiveSelf = value; return; }
            List<GameObject> wereActive = go.activeInHierarchy ? ActiveTree(go.transform) : null;
            go.m_ActiveSelf = value;
            if (value && go.activeInHierarchy) Activate(go);
            else if (!value && wereActive != null) Deactivate(wereActive);
        }

        internal static void ParentChanged(Transform t, bool wasActive)
        {
            GameObject go = t.m_GameObject;
            if (go.m_IsAsset || Quiet) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(ActiveTree(t));
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_GameObject == null || b.m_GameObject.m_IsAsset || Quiet || !b.m_GameObject.activeInHierarchy) return;
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null) { if (b.m_Enabled) b.OnEngineEnable(); else b.OnEngineDisable(); return; }
            if (b.m_Enabled) Wake(mb);
            else Disable(mb);
        }

        // ---- serialized fields ----------------------------------------------------------------
        static bool IsEngineType(Type t) { return t.Assembly == typeof(Engine).Assembly; }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (IsEngineType(f.DeclaringType)) return true;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 2) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            // Nested collections such as List<List<int>>, or an array of lists, pass this check
            // here and reach depth 2. Unity's serializer skips fields whose element type is itself
            // an array or a list.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.IsValueType) return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>What the engine's serializer gives: strings, arrays, lists and [Serializable] objects never null.</summary>
        internal static void FillDefaults(object o, Type type, int depth)
        {
            // Filling stops after seven levels of nested [Serializable] objects here (depths 0 to
            // 6), while Unity's serializer goes down to a depth of ten.
            if (depth > 6) return;
            foreach (FieldInfo f in Fields(type))
            {
                if (IsEngineType(f.DeclaringType) || !IsSerialized(f) || f.GetValue(o) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(o, "");
                else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                else if (!ft.IsValueType && !typeof(Object).IsAssignableFrom(ft))
                {
                    object v = Activator.CreateInstance(ft, true);
                    FillDefaults(v, ft, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        // ---- Instantiate ----------------------------------------------------------------------
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            bool asset = BuildingAsset;
            BuildingAsset = false;
            s_Suspend++;
            GameObject copy;
            try
            {
                copy = CloneTree(srcGo, null, map, pairs);
                copy.name = srcGo.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            }
            finally { s_Suspend--; BuildingAsset = asset; }
            Transform ct = copy.transform;
            if (parent != null) { ct.m_Parent = parent; parent.m_Children.Add(ct); }
            if (position.HasValue) ct.position = position.Value;
            if (rotation.HasValue) ct.rotation = rotation.Value;
            if (s_Loading > 0) { if (ct.m_Parent == null) s_CreatedWhileLoading.Add(copy); }
            else if (copy.activeInHierarchy) Activate(copy);
            return original is GameObject ? (Object)copy : (Object)map[original];
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            // Every instance field not marked NonSerialized is copied here, private unserialized
            // ones included, and reference-typed values are shared rather than copied. Unity's
            // Instantiate of an asset copies only its serialized data.
            foreach (FieldInfo f in Fields(original.GetType()))
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(copy, f.GetValue(original));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Tag = src.m_Tag;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.m_Transform, go.m_Transform));
            if (parent != null) { go.m_Transform.m_Parent = parent; parent.m_Children.Add(go.m_Transform); }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                go.m_Components.Add(n);
                Track(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.m_Transform.m_Children)
                if (!child.m_Destroyed) CloneTree(child.m_GameObject, go.m_Transform, map, pairs);
            return go;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(type))
            {
                if (!IsSerialized(f)) continue;
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Transform) && (f.Name == "m_Parent")) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null) { object c; return map.TryGetValue(o, out c) ? c : o; }
            Type t = v.GetType();
            if (t.IsValueType || v is string || depth > 8) return v;
            Array a = v as Array;
            if (a != null)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
            {
                object n = Activator.CreateInstance(t, true);
                CopyFields(v, n, t, map);
                return n;
            }
            return v;
        }

        // ---- destroy --------------------------------------------------------------------------
        struct PendingDestroy { public Object obj; public double at; }
        static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_DestroyQueue.Add(new PendingDestroy { obj = obj, at = t > 0 ? Time.s_Time + t : -1 });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = go.transform.Walk(true).Select(t => t.m_GameObject).ToList();
                if (!go.m_IsAsset && go.activeInHierarchy) Deactivate(ActiveTree(go.transform));
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.m_Awoken) CallMethod(mb, "OnDestroy", null, false);
                    }
                Transform p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) { c.m_Destroyed = true; Untrack(c); }
                    s_Objects.Remove(g);
                }
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform here destroys its whole game object. Unity refuses that
                // call and logs an error telling the caller to destroy the game object instead.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    if (mb.m_Awoken) CallMethod(mb, "OnDestroy", null, false);
                }
                else comp.OnEngineDisable();
                comp.m_Destroyed = true;
                comp.m_GameObject.m_Components.Remove(comp);
                Untrack(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void Untrack(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) { s_Behaviours.Remove(mb); mb.StopAllCoroutines(); }
            if (c is IEngineTick) s_Ticking.Remove(c);
            if (c is IFixedTick) s_FixedTicking.Remove(c);
        }

        static void RunDestroyQueue()
        {
            foreach (PendingDestroy p in s_DestroyQueue.ToArray())
            {
                if (p.at > Time.s_Time) continue;
                s_DestroyQueue.Remove(p);
                if (!p.obj.m_Destroyed) DestroyNow(p.obj);
            }
        }

        // ---- messages -------------------------------------------------------------------------
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
                if (list.Count > 0) break;
            }
            byName[name] = found = list.ToArray();
            return found;
        }

        internal static bool HasMethod(MonoBehaviour mb, string name) { return Methods(mb.GetType(), name).Length > 0; }

        /// <summary>Calls a message method by name; one that returns IEnumerator runs as a coroutine.</summary>
        internal static object CallMethod(MonoBehaviour mb, string name, object arg, bool hasArg, bool runCoroutine = true)
        {
            MethodInfo[] ms = Methods(mb.GetType(), name);
            if (ms.Length == 0) return null;
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms[0];
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { ConvertArg(arg, ps[0].ParameterType) };
            try
            {
                object r = m.Invoke(mb, args);
                if (runCoroutine && r is IEnumerator && m.ReturnType == typeof(IEnumerator))
                {
                    StartCoroutine(mb, (IEnumerator)r);
                    return null;
                }
                return r;
            }
            catch (TargetInvocationException e) { ReportException(e.InnerException ?? e, mb, name); }
            catch (ArgumentException e) { ReportException(e, mb, name); }
            return null;
        }

        static object ConvertArg(object arg, Type t)
        {
            if (arg == null || t.IsInstanceOfType(arg)) return arg;
            try { return Convert.ChangeType(arg, t); } catch { return arg; }
        }

        public static void ReportException(Exception e, object context, string where)
        {
            string text = e.GetType().Name + ": " + e.Message + " (in " + (context != null ? context.GetType().Name + "." : "") + where + ")\n" + e.StackTrace;
            Errors.Add(text);
            Console.Error.WriteLine(text);
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
        {
            bool any = false;
            if (go.activeInHierarchy)
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed || !HasMethod(mb, name)) continue;
                    any = true;
                    CallMethod(mb, name, value, hasArg);
                }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        /// <summary>Sends a message by name to every behaviour of an active object (the network client's callbacks).</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) CallMethod(mb, name, args.Length > 0 ? args[0] : null, args.Length > 0);
        }

        // ---- coroutines -----------------------------------------------------------------------
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        enum Phase { Update, Fixed, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            owner.m_Coroutines.Add(co);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    ReportException(e, co.m_Owner, "coroutine " + top.GetType().Name);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    co.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                co.m_Wait = y;
                co.m_WaitFrame = Time.s_FrameCount;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) co.m_WaitUntil = Time.s_Time + ws.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            if (co.m_Owner != null) co.m_Owner.m_Coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (phase != Phase.Update) return false;
            if (w is WaitForSeconds) return Time.s_Time >= co.m_WaitUntil;
            Coroutine other = w as Coroutine;
            if (other != null) return other.m_Done;
            CustomYieldInstruction cy = w as CustomYieldInstruction;
            if (cy != null) return !cy.keepWaiting;
            AsyncOperation ao = w as AsyncOperation;
            if (ao != null) return ao.isDone;
            return Time.s_FrameCount > co.m_WaitFrame;
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) { Finish(co); continue; }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, phase)) Advance(co);
            }
        }

        // ---- Invoke ---------------------------------------------------------------------------
        class PendingInvoke { public MonoBehaviour mb; public string name; public double at; }
        static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();

        internal static void AddInvoke(MonoBehaviour mb, string name, float time)
        {
            s_Invokes.Add(new PendingInvoke { mb = mb, name = name, at = Time.s_Time + time });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name) { s_Invokes.RemoveAll(i => i.mb == mb && i.name == name); }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in s_Invokes.ToArray())
            {
                if (i.at > Time.s_Time) continue;
                s_Invokes.Remove(i);
                if (!i.mb.m_Destroyed && i.mb.m_GameObject.activeInHierarchy) CallMethod(i.mb, i.name, null, false);
            }
        }

        // ---- scenes and resources -------------------------------------------------------------
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static readonly List<string> s_SceneOrder = new List<string>();
        static readonly Dictionary<string, Func<Object>> s_Resources = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_ResourceCache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string s_PendingLoad;
        static AsyncOperation s_PendingOp;
        static bool s_LoadedOnce;
        public static string ActiveSceneName { get; private set; }
        public static int ActiveSceneIndex { get; private set; }

        /// <summary>Registers a scene: build creates its objects and sets their fields, as the scene file would.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!s_Scenes.ContainsKey(name)) s_SceneOrder.Add(name);
            s_Scenes[name] = build;
        }

        /// <summary>Registers a prefab for Resources.Load; build runs once, on first use, outside the scene.</summary>
        public static void RegisterPrefab(string name, Func<GameObject> build)
        {
            s_Resources[name] = () =>
            {
                bool was = BuildingAsset;
                BuildingAsset = true;
                try { GameObject go = build(); go.name = name.Substring(name.LastIndexOf('/') + 1); return go; }
                finally { BuildingAsset = was; }
            };
        }

        /// <summary>Registers an asset (sprite, clip, texture...) for Resources.Load.</summary>
        public static void RegisterResource(string name, Func<Object> make) { s_Resources[name] = make; }

        /// <summary>Builds a prefab-like object outside the scene (an asset that scenes reference).</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try { return build(); } finally { BuildingAsset = was; }
        }

        internal static Object LoadResource(string path)
        {
            Object o;
            if (s_ResourceCache.TryGetValue(path, out o) && !Object.IsNull(o)) return o;
            Func<Object> make;
            if (!s_Resources.TryGetValue(path, out make)) return null;
            o = make();
            s_ResourceCache[path] = o;
            return o;
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            s_PendingLoad = name;
            s_PendingOp = new AsyncOperation();
            return s_PendingOp;
        }

        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < s_SceneOrder.Count; i++) if (string.Equals(s_SceneOrder[i], name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        internal static string SceneNameAt(int index) { return index >= 0 && index < s_SceneOrder.Count ? s_SceneOrder[index] : null; }

        /// <summary>Loads the first scene at start-up (no OnLevelWasLoaded, as in the engine).</summary>
        public static void LoadFirstScene(string name) { DoLoad(name, null); }

        static void DoLoad(string name, AsyncOperation op)
        {
            int index = SceneIndex(name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                if (op != null) op.m_Done = true;
                return;
            }
            foreach (GameObject root in Roots().ToArray())
                if (!root.m_DontDestroy && !root.m_Destroyed) DestroyNow(root);
            s_DestroyQueue.RemoveAll(p => p.obj.m_Destroyed);
            ActiveSceneName = s_SceneOrder[index];
            ActiveSceneIndex = index;
            s_CreatedWhileLoading.Clear();
            s_Loading++;
            try { s_Scenes[ActiveSceneName](); }
            catch (Exception e) { ReportException(e, null, "building scene " + ActiveSceneName); }
            finally { s_Loading--; }
            GameObject[] created = s_CreatedWhileLoading.Where(g => !g.m_Destroyed && g.transform.m_Parent == null).ToArray();
            s_CreatedWhileLoading.Clear();
            foreach (GameObject go in created) if (!go.m_Destroyed && go.activeInHierarchy) Activate(go);
            RunPendingStarts();
            if (s_LoadedOnce)
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) CallMethod(mb, "OnLevelWasLoaded", index, true);
            s_LoadedOnce = true;
            if (op != null) op.m_Done = true;
        }

        // ---- the frame ------------------------------------------------------------------------
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        /// <summary>The GUI text drawn in the last frame's OnGUI calls.</summary>
        public static readonly List<string> GuiText = new List<string>();

        static void RunPendingStarts()
        {
            for (int guard = 0; guard < 100 && s_PendingStart.Count > 0; guard++)
            {
                MonoBehaviour[] list = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in list)
                {
                    if (mb.m_Destroyed || mb.m_Started) { mb.m_StartQueued = false; continue; }
                    if (!mb.isActiveAndEnabled) { s_PendingStart.Add(mb); continue; }
                    mb.m_Started = true;
                    mb.m_StartQueued = false;
                    CallMethod(mb, "Start", null, false);
                }
                if (s_PendingStart.All(m => !m.isActiveAndEnabled)) break;
            }
        }

        static void CallAll(string name)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled) CallMethod(mb, name, null, false);
        }

        static bool Live(Component c)
        {
            return !c.m_Destroyed && c.m_GameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).m_Enabled);
        }

        /// <summary>Runs one frame of FrameTime seconds (scaled by Time.timeScale).</summary>
        public static void Step()
        {
            // Each frame advances exactly FrameTime of unscaled time here, with no waiting. In
            // Unity, the frame's deltaTime follows the real time since the last frame.
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            RunPendingStarts();
            Time.s_FixedAccum += Time.deltaTime;
            while (Time.s_FixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.s_FixedAccum -= Time.fixedDeltaTime;
                Time.s_InFixed = true;
                CallAll("FixedUpdate");
                foreach (Component c in s_FixedTicking.ToArray()) if (Live(c)) ((IFixedTick)c).FixedTick(Time.fixedDeltaTime);
                Physics.Step(Time.fixedDeltaTime);
                Time.s_InFixed = false;
                RunCoroutines(Phase.Fixed);
            }
            RunPendingStarts();
            CallAll("Update");
            foreach (Component c in s_Ticking.ToArray()) if (Live(c)) ((IEngineTick)c).Tick(Time.deltaTime);
            RunInvokes();
            RunCoroutines(Phase.Update);
            CallAll("LateUpdate");
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, for the
            // layout and repaint events, and again for each input event.
            GuiText.Clear();
            // Each OnGUI call starts from the default GUI colour, as in the engine.
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled) { GUI.color = Color.white; CallMethod(mb, "OnGUI", null, false); }
            RunCoroutines(Phase.EndOfFrame);
            RunDestroyQueue();
            if (s_PendingLoad != null)
            {
                string name = s_PendingLoad; AsyncOperation op = s_PendingOp;
                s_PendingLoad = null; s_PendingOp = null;
                DoLoad(name, op);
            }
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !Application.s_Quit; i++) Step();
        }
    }
}
