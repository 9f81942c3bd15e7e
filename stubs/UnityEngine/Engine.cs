// Stand-in for the Unity engine (UnityEngine): the engine's player loop. Keeps the scene's objects, calls
// the MonoBehaviour messages in Unity's order, steps coroutines and Invokes, destroys at the end of the
// frame, instantiates copies, loads scenes from the host's table and fills unset serialized fields with
// blank placeholders as a scene file would. EngineHost is the host program's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's part (the player program and tests): scene table, frames, reset.
    public static class EngineHost
    {
        // Adds a scene: loading it creates a root object named after the scene holding a controllerType component.
        public static void RegisterScene(string sceneName, Type controllerType) { Engine.RegisterScene(sceneName, controllerType); }

        // Sets how many entries a serialized list of references ("Class.field") holds, as its scene file would.
        public static void RegisterListSize(string field, int size) { Engine.listSizes[field] = size; }

        // Sets up the placeholder that fills a serialized field ("Class.field", "Class.fieldN" for a list's entry N) as its scene file would (its place, its camera).
        public static void RegisterSceneValues(string field, Action<Object> set) { Engine.sceneValues[field] = set; }

        // Each field of that component type holds its own part (a view's own button or frame), not one shared in the fill.
        public static void RegisterOwnPart(string typeName) { Engine.ownParts.Add(typeName); }

        // The first mouse button (a finger) goes down at a screen point in the next frame, moves, and is lifted in the frame after.
        public static void Press(Vector3 screenPoint) { Input.pointer = screenPoint; Input.downFrame = Time.frameCount + 1; }
        public static void Move(Vector3 screenPoint) { Input.pointer = screenPoint; }
        public static void Release() { Input.upFrame = Math.Max(Time.frameCount, Input.downFrame) + 1; }

        // Runs one frame (1/30 s of game time).
        public static void Step() { Engine.Step(); }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Engine.Step();
        }

        // Destroys every object, forgets the scenes, coroutines and loaded assets, and sets the clock back to zero.
        public static void Reset() { Engine.Reset(); }

        // Set by Application.Quit.
        public static bool QuitRequested { get; internal set; }

        // True for a blank object that stands for a scene-file object or an asset the project does not ship.
        public static bool IsPlaceholder(GameObject go) { return (object)go != null && go.m_IsPlaceholder; }

        // The host has given a placeholder its prefab's parts (in its scene values): it answers GetComponent with those alone.
        public static void Given(GameObject go) { go.m_IsPlaceholder = false; }
    }

    internal static class Engine
    {
        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Assembly StubsAssembly = typeof(Engine).Assembly;
        static readonly MethodInfo MemberwiseCopy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<DestroyEntry> destroys = new List<DestroyEntry>();
        static readonly List<KeyValuePair<string, Type>> scenes = new List<KeyValuePair<string, Type>>();
        static readonly List<LoadRequest> loads = new List<LoadRequest>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly List<Type> fillStack = new List<Type>();
        static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
        // The game's components of one top-level fill by type: as in a scene file, fields of other objects refer to the one.
        static readonly Dictionary<Type, Object> fillShared = new Dictionary<Type, Object>();
        // Placeholders a top-level fill may still make (nested views fill their own fields in turn).
        static int fillBudget;
        const int FillDepth = 6, FillBudget = 2000, SceneRow = 7;
        internal static readonly Dictionary<string, int> listSizes = new Dictionary<string, int>();
        internal static readonly Dictionary<string, Action<Object>> sceneValues = new Dictionary<string, Action<Object>>();
        internal static readonly HashSet<string> ownParts = new HashSet<string>();
        static bool inFrame;

        internal static string loadedLevelName = "";
        internal static int loadedLevel = -1;

        class InvokeEntry { public MonoBehaviour owner; public string method; public double time; public float repeat; }
        class DestroyEntry { public Object obj; public double time; }
        class LoadRequest { public string name; public int index; public Type controller; public bool additive; public AsyncOperation op; }

        // ---- objects ----

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static List<GameObject> SceneObjects() { return new List<GameObject>(objects); }

        internal static void MoveToRootEnd(GameObject go)
        {
            if (objects.Remove(go)) objects.Add(go);
        }

        internal static int RootIndex(GameObject go)
        {
            int i = 0;
            foreach (GameObject o in objects)
            {
                if (o == go) return i;
                if (o.transform.m_Parent == null) i++;
            }
            return -1;
        }

        internal static void SetAsset(GameObject go, bool asset)
        {
            if (go.m_IsAsset != asset)
            {
                go.m_IsAsset = asset;
                if (asset) objects.Remove(go); else objects.Add(go);
            }
            foreach (Transform child in go.transform.m_Children) SetAsset(child.m_GameObject, asset);
        }

        internal static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') >= 0)
            {
                bool rootOnly = name.StartsWith("/");
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.name != first || (rootOnly && go.transform.m_Parent != null)) continue;
                    Transform t = rest == null ? go.transform : go.transform.Find(rest);
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        internal static List<Object> FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (Object.IsAlive(c) && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        // ---- components and the life cycle ----

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + type);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && FindOwn(go, req) == null) AddComponent(go, req, fill);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            catch (MissingMethodException e) { Debug.LogException(e); return null; }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            // A placeholder made for another component's field wakes after that component, parent first, as
            // the objects of a scene file do.
            bool nested = fill && fillStack.Count > 0;
            int mark = pendingWake.Count;
            if (nested && (object)mb != null) pendingWake.Add(mb);
            // Unlike Unity, where AddComponent leaves unassigned object references null, a fill
            // gives them placeholders, and a placeholder's own component is filled in turn, at
            // most FillDepth types deep and FillBudget placeholders per top-level fill.
            if (fill) FillSerializedFields(c);
            if (nested) return c;
            Wake(mb);
            while (pendingWake.Count > mark) { MonoBehaviour p = pendingWake[mark]; pendingWake.RemoveAt(mark); Wake(p); }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if ((object)mb == null || !mb.m_GameObject.IsLive || mb.m_Destroyed) return;
            Awaken(mb);
            if (mb.m_Enabled && mb.m_GameObject.IsLive && !mb.m_Destroyed) CallEnable(mb);
        }

        static Component FindOwn(GameObject go, Type type)
        {
            foreach (Component c in go.m_Components) if (Object.IsAlive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            Call(mb, "Awake");
        }

        static void CallEnable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = true;
            Call(mb, "OnEnable");
        }

        static void CallDisable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if ((object)mb.m_GameObject == null || !mb.m_GameObject.IsLive) return;
            if (mb.m_Enabled) { Awaken(mb); CallEnable(mb); }
            else CallDisable(mb);
        }

        // Called when an object (and so its subtree) starts or stops being live (active in the scene).
        internal static void LiveChanged(GameObject go, bool live)
        {
            if (live) ActivateTree(go); else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.IsLive) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_Destroyed) continue;
                Awaken(mb);
                if (mb.m_Enabled && go.IsLive && !mb.m_Destroyed) CallEnable(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) ActivateTree(child.m_GameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null) continue;
                CallDisable(mb);
                StopAllCoroutines(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.IsLive) continue;
                foreach (Component c in go.m_Components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.m_Enabled && !mb.m_Destroyed) list.Add(mb);
                }
            }
            return list;
        }

        static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.IsLive;
        }

        // ---- messages by name ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methodCache.TryGetValue(type, out byName)) { byName = new Dictionary<string, MethodInfo>(); methodCache[type] = byName; }
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AllInstance | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n > 1) continue;
                    if (found == null || n < found.GetParameters().Length) found = m;
                }
            }
            byName[name] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": " + e.Message); return null; }
        }

        static object[] Args(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return null;
            Type pt = ps[0].ParameterType;
            if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
            return new[] { value };
        }

        static object Call(MonoBehaviour mb, string name) { return Call(mb, name, null); }

        static object Call(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            return Invoke(mb, m, Args(m, value));
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_Destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), name);
                if (m == null) continue;
                received = true;
                Invoke(mb, m, Args(m, value));
            }
            return received;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if ((object)mb.m_GameObject == null || !mb.m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = mb, m_Routine = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine until it yields something to wait on (nested IEnumerators run in place) or ends.
        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.m_Done) return;
                if (co.m_Stack.Count == 0) { Finish(co); ResumeWaiters(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { co.m_Stack.Push(nested); continue; }
                co.m_Waiting = y;
                co.m_YieldFrame = Time.frameCount;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) co.m_ResumeTime = Time.time_ + ws.m_Seconds;
                return;
            }
        }

        // A coroutine that waits on another (yield return StartCoroutine(...)) goes on as soon as that one ends.
        static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.m_Done && co.m_Waiting == finished && !co.m_Owner.m_Destroyed && co.m_Owner.m_GameObject.IsLive) Advance(co);
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            coroutines.Remove(co);
        }

        static bool IsReady(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            bool nextFrame = Time.frameCount > co.m_YieldFrame;
            if (w is WaitForSeconds) return nextFrame && Time.time_ >= co.m_ResumeTime - 1e-6;
            Coroutine other = w as Coroutine;
            if (other != null) return other.m_Done;
            AsyncOperation op = w as AsyncOperation;
            if (op != null) return op.isDone;
            // Any other yielded value, null and WaitForFixedUpdate included, resumes in the first
            // later frame, after Update and the Invokes; Unity resumes WaitForFixedUpdate right
            // after the next FixedUpdate instead.
            return nextFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Done) continue;
                MonoBehaviour owner = co.m_Owner;
                if (owner.m_Destroyed) { Finish(co); continue; }
                if (!owner.m_GameObject.IsLive) continue;
                if (IsReady(co, endOfFrame)) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine, Coroutine coroutine, string methodName)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Owner != mb) continue;
                if ((routine != null && co.m_Routine == routine) || (coroutine != null && co == coroutine)
                    || (methodName != null && co.m_MethodName == methodName))
                    Finish(co);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines.ToArray()) if ((object)co.m_Owner == mb) Finish(co);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = mb, method = method, time = Time.time_ + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(e => (object)e.owner == mb && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Exists(e => (object)e.owner == mb && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.m_Destroyed) { invokes.Remove(e); continue; }
                if (Time.time_ < e.time - 1e-6) continue;
                if (e.repeat > 0f) e.time = Math.Max(e.time + e.repeat, Time.time_ + 1e-5);
                else invokes.Remove(e);
                Call(e.owner, e.method);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new DestroyEntry { obj = obj, time = Time.time_ + t });
        }

        static void ProcessDestroys()
        {
            foreach (DestroyEntry e in destroys.ToArray())
            {
                if (Time.time_ < e.time - 1e-6) continue;
                destroys.Remove(e);
                DestroyNow(e.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            GameObject go = obj as GameObject;
            if ((object)go != null) { DestroyGameObject(go); return; }
            Component c = obj as Component;
            if ((object)c != null)
            {
                if (c is Transform) { Debug.LogError("Destroying the Transform component of a GameObject is not allowed."); return; }
                if ((object)c.m_GameObject != null)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null) CallDisable(mb);
                    DestroyComponent(c);
                    c.m_GameObject.m_Components.Remove(c);
                    return;
                }
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null) CallDisable(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyGameObject(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
            Transform parent = go.transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.transform);
            objects.Remove(go);
            go.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
            }
            c.m_Destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if ((object)srcGo == null && (object)srcComp == null)
            {
                Object copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if ((object)srcGo == null) srcGo = srcComp.m_GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(srcGo, map);
            foreach (var pair in map)
            {
                Component from = pair.Key as Component;
                if ((object)from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            clone.name = srcGo.name + "(Clone)";
            bool asset = parent != null && parent.m_GameObject.m_IsAsset;
            if (parent != null) clone.transform.SetParent(parent, worldSpace);
            if (placed) { clone.transform.position = position; clone.transform.rotation = rotation; }
            if (!asset)
            {
                SetAsset(clone, false);
                if (clone.IsLive) ActivateTree(clone);
            }
            return (object)srcComp != null ? map[srcComp] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_IsPlaceholder = src.m_IsPlaceholder;
            go.layer = src.layer;
            go.tag = src.tag;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject childCopy = CloneTree(child.m_GameObject, map);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }

        // Copies the serialized fields (all fields for the stand-ins' own components), pointing references
        // into the copied hierarchy at their copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if ((object)b != null) ((Behaviour)to).m_Enabled = b.m_Enabled;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == StubsAssembly;
                foreach (FieldInfo f in t.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || (!stub && (f.IsInitOnly || !IsSerialized(f)))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : value; }
            Array array = value as Array;
            if (array != null && array.Rank == 1 && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            Type et = list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>) ? value.GetType().GetGenericArguments()[0] : null;
            if (et != null && typeof(Object).IsAssignableFrom(et))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // A list of serialized plain objects (the event delegates of a button or slider) is copied item by item,
            // their references pointing into the copy.
            if (et != null && et.IsClass && et != typeof(string) && et.IsDefined(typeof(SerializableAttribute), false))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    object one = item == null ? null : MemberwiseCopy.Invoke(item, null);
                    for (Type t = et; one != null && t != typeof(object); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(AllInstance | BindingFlags.DeclaredOnly)) f.SetValue(one, Remap(f.GetValue(item), map));
                    copy.Add(one);
                }
                return copy;
            }
            // Anything else passes through as is, so a List<int>, a list of strings, an array of
            // plain values or a single [Serializable] class field ends up shared by original and
            // clone, whereas Unity's Instantiate gives the clone its own copy.
            return value;
        }

        // ---- serialized fields and placeholders ----

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // Gives a new component's unset serialized fields what a scene file would: blank placeholder objects
        // named after the field for object references and for each slot of a sized array of them, a row of
        // SceneRow (or the host's size for that list) for a placeholder's list of engine or UI objects, "" for strings,
        // empty arrays and other lists.
        internal static void FillSerializedFields(Component c)
        {
            Type type = c.GetType();
            if (type.Assembly == StubsAssembly || fillStack.Contains(type) || fillStack.Count >= FillDepth) return;
            if (fillStack.Count == 0) { fillBudget = FillBudget; fillShared.Clear(); }
            // Registering the component before its fields are filled lets a nested placeholder
            // point back at it: when a controller's field gets a view placeholder and that view
            // has a field typed as the controller, the fill sets it to the controller itself.
            if (!fillShared.ContainsKey(type)) fillShared[type] = c;
            fillStack.Add(type);
            var own = new List<Type>();
            try
            {
                // A game class built on a stand-in's widget (an input field) gets that widget's fields filled too.
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || !IsSerialized(f)) continue;
                        Type ft = f.FieldType;
                        object v = f.GetValue(c);
                        if (typeof(Object).IsAssignableFrom(ft))
                        {
                            if (Object.IsAlive(v as Object) || fillBudget <= 0) continue;
                            Object shared;
                            Type held = AsOwnerHoldsIt(type, t, ft);
                            // A reference first takes a live component already in this top-level
                            // fill, of the exact type or else any instance of it; once this
                            // component has made a placeholder for a field type, or the host marks
                            // the type as an own part, each such field gets a new one. Only game
                            // components enter fillShared, since a type from this assembly returns
                            // before it is registered.
                            if (!own.Contains(ft) && !ownParts.Contains(ft.Name) && (fillShared.TryGetValue(held, out shared) || (shared = fillShared.Values.FirstOrDefault(held.IsInstanceOfType)) != null) && Object.IsAlive(shared)) { f.SetValue(c, shared); continue; }
                            fillBudget--;
                            own.Add(ft);
                            Object p = Placeholder(held, f.Name, c.transform);
                            if ((object)p != null) f.SetValue(c, p);
                            Action<Object> set;
                            if ((object)p != null && sceneValues.TryGetValue(t.Name + "." + f.Name, out set)) set(p);
                        }
                        else if (v is System.Collections.IList && ElementType(ft) != null && typeof(Object).IsAssignableFrom(ElementType(ft)))
                        {
                            // An array or list of references: each unset element gets its placeholder too.
                            var items = (System.Collections.IList)v;
                            int want; // a list the class starts empty holds the host's size for it
                            // Only a list the class left empty grows to the host's size; an array
                            // keeps its length, so an empty array gets no entries.
                            if (!ft.IsArray && items.Count == 0 && listSizes.TryGetValue(t.Name + "." + f.Name, out want)) for (int i = 0; i < want; i++) items.Add(null);
                            for (int i = 0; i < items.Count && fillBudget > 0; i++)
                            {
                                if (Object.IsAlive(items[i] as Object)) continue;
                                fillBudget--;
                                items[i] = Entry(ElementType(ft), t.Name, f.Name, i, c.transform);
                            }
                        }
                        else if (v != null) continue;
                        else if (ft == typeof(string)) f.SetValue(c, "");
                        else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            var list = (IList)Activator.CreateInstance(ft);
                            Type et = ft.GetGenericArguments()[0];
                            int size;
                            // A list of references holds as many blank slots as the host says the scene file fills.
                            if (listSizes.TryGetValue(t.Name + "." + f.Name, out size))
                                for (int i = 0; i < size; i++) list.Add(Entry(et, t.Name, f.Name, i, c.transform));
                            // A row of engine or UI objects (points, toggles, textures, cursors, stars): a scene file holds one
                            // a slot, each under its own holder.
                            else if (c.m_GameObject.m_IsPlaceholder && et.Assembly == StubsAssembly && typeof(Object).IsAssignableFrom(et))
                                for (int i = 0; i < SceneRow && fillBudget > 1; i++, fillBudget -= 2)
                                {
                                    // Each slot takes two from the budget, a holder and its
                                    // object, and slots are made only while more than one remains:
                                    // with 5 left, two slots are added and 1 is left.
                                    var holder = (GameObject)Placeholder(typeof(GameObject), f.Name + i, c.transform);
                                    list.Add(et == typeof(GameObject) ? holder : Placeholder(et, f.Name + i, holder.transform));
                                }
                            f.SetValue(c, list);
                        }
                    }
                }
            }
            finally { fillStack.Remove(type); }
        }

        // The placeholder of a list's entry N, set up as the host says its scene file holds it ("Class.fieldN").
        static Object Entry(Type type, string owner, string field, int i, Transform parent)
        {
            var entry = EntryPlaceholder(type, field + i, parent);
            Action<Object> set;
            if ((object)entry != null && sceneValues.TryGetValue(owner + "." + field + i, out set)) set(entry);
            return entry;
        }

        // An entry of an array or list is its own copy (a prefab's row): it holds its own parts, not its siblings'.
        static Object EntryPlaceholder(Type type, string name, Transform parent)
        {
            var outer = new Dictionary<Type, Object>(fillShared);
            var entry = Placeholder(type, name, parent);
            fillShared.Clear();
            foreach (var kv in outer) fillShared[kv.Key] = kv.Value;
            return entry;
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        // A derived controller's scene holds its parts derived alike: QuestSceneCtrl's puzzleCtrl (a QuestPuzzleCtrl)
        // is a QuestMultiPuzzleCtrl in the scene of a QuestMultiSceneCtrl, when the game has that class.
        static Type AsOwnerHoldsIt(Type owner, Type declaring, Type field)
        {
            string o = owner.Name, d = declaring.Name;
            if (o == d || o.Length <= d.Length) return field;
            int pre = 0, suf = 0;
            while (pre < d.Length && o[pre] == d[pre]) pre++;
            while (suf < d.Length - pre && o[o.Length - 1 - suf] == d[d.Length - 1 - suf]) suf++;
            // For owner QuestMultiSceneCtrl and declaring QuestSceneCtrl, pre is 5 ("Quest") and
            // suf is 9 ("SceneCtrl"), which together cover all 14 letters, so a field of type
            // QuestPuzzleCtrl gives Quest + Multi + PuzzleCtrl; if that type does not exist, is
            // not assignable or cannot be blanked, the field's own type is kept.
            if (pre + suf != d.Length || !field.Name.StartsWith(d.Substring(0, pre))) return field;
            string name = field.Name.Substring(0, pre) + o.Substring(pre, o.Length - d.Length) + field.Name.Substring(pre);
            Type derived = field.Assembly.GetType(field.Namespace == null ? name : field.Namespace + "." + name);
            return derived != null && field.IsAssignableFrom(derived) && CanBlank(derived) ? derived : field;
        }

        internal static bool CanBlank(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && type != typeof(Component)
                && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform) && !type.ContainsGenericParameters;
        }

        // A blank stand-in for a referenced object of the given type: a placeholder GameObject (a child of
        // parent, if given) for GameObjects and components, a fresh asset object otherwise.
        internal static Object Placeholder(Type type, string name, Transform parent)
        {
            bool asset = parent == null || parent.m_GameObject.m_IsAsset;
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                if (typeof(Component).IsAssignableFrom(type) && !CanBlank(type) && type != typeof(Transform) && type != typeof(Component))
                    return null;
                var go = new GameObject(name, asset);
                go.m_IsPlaceholder = true;
                if (parent != null) go.transform.SetParent(parent, false);
                if (type == typeof(Camera)) go.transform.position = new Vector3(0f, 1f, -10f); // where Unity puts a new camera
                if (type == typeof(GameObject) || type == typeof(Object)) return go;
                if (type == typeof(Transform) || type == typeof(Component)) return go.transform;
                return AddComponent(go, type, true);
            }
            ConstructorInfo ctor = type.GetConstructor(AllInstance, null, Type.EmptyTypes, null);
            if (type.IsAbstract || ctor == null) return null;
            Object obj = (Object)ctor.Invoke(null);
            obj.name = name;
            return obj;
        }

        // ---- frames ----

        internal static void Step()
        {
            inFrame = true;
            try
            {
                ProcessLoads();
                Time.Advance();
                // FixedUpdate runs exactly once per Step and also reaches behaviours whose Start
                // has not run yet, whereas Unity calls it zero or more times a frame by its fixed
                // timestep and calls Start before a behaviour's first FixedUpdate.
                foreach (MonoBehaviour mb in LiveBehaviours()) if (IsRunning(mb)) Call(mb, "FixedUpdate");
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (mb.m_Started || !mb.m_Awoken || !IsRunning(mb)) continue;
                    mb.m_Started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(mb, routine, "Start");
                }
                foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.m_Started && IsRunning(mb)) Call(mb, "Update");
                RunInvokes();
                RunCoroutines(false);
                Animator.TickAll(Time.deltaTime);
                foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.m_Started && IsRunning(mb)) Call(mb, "LateUpdate");
                RunCoroutines(true);
                ProcessDestroys();
            }
            finally { inFrame = false; }
        }

        internal static void Reset()
        {
            loads.Clear();
            // Objects made while others are destroyed (a singleton an OnDestroy reaches) go too.
            for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
                foreach (GameObject go in objects.ToArray()) if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyGameObject(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            scenes.Clear();
            fillStack.Clear();
            pendingWake.Clear();
            loadedLevelName = "";
            loadedLevel = -1;
            Time.Reset();
            Application.targetFrameRate = 0;
            Random.InitState(0);
            Resources.ClearCache();
            listSizes.Clear();
            sceneValues.Clear();
            ownParts.Clear();
            PlayerPrefs.Reload();
            EngineHost.QuitRequested = false;
        }

        // ---- scenes ----

        internal static void RegisterScene(string name, Type controller)
        {
            for (int i = 0; i < scenes.Count; i++)
                if (scenes[i].Key == name) { scenes[i] = new KeyValuePair<string, Type>(name, controller); return; }
            scenes.Add(new KeyValuePair<string, Type>(name, controller));
        }

        internal static bool IsLoading { get { return loads.Count > 0; } }

        internal static void Quit()
        {
            EngineHost.QuitRequested = true;
            foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, "OnApplicationQuit");
        }

        // Loads happen at the start of the next frame (at once when the host asks outside a frame).
        internal static AsyncOperation RequestLoad(string name, int index, bool additive, bool async)
        {
            if (name == null && index >= 0 && index < scenes.Count) name = scenes[index].Key;
            int found = scenes.FindIndex(s => s.Key == name);
            AsyncOperation op = async ? new AsyncOperation() : null;
            if (found < 0)
            {
                Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                if (op != null) op.Complete();
                return op;
            }
            loads.Add(new LoadRequest { name = name, index = found, controller = scenes[found].Value, additive = additive, op = op });
            // A non-async load asked for outside a frame happens at once, so the new scene's
            // objects exist when LoadLevel returns; Unity finishes such a load only in the next
            // frame.
            if (!inFrame && !async) ProcessLoads();
            return op;
        }

        static void ProcessLoads()
        {
            foreach (LoadRequest req in loads.ToArray())
            {
                if (req.op != null && !req.op.allowSceneActivation) { req.op.m_Progress = 0.9f; continue; }
                loads.Remove(req);
                Load(req);
            }
        }

        static void Load(LoadRequest req)
        {
            if (!req.additive)
                foreach (GameObject go in objects.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_KeepOnLoad
                        && (go.hideFlags & HideFlags.DontSave) != HideFlags.DontSave) DestroyGameObject(go);
            // A loaded scene is a single root object named after it, holding the registered
            // controller with its references filled by placeholders, while Unity builds the
            // objects saved in the scene file.
            var root = new GameObject(req.name);
            if (req.controller != null) AddComponent(root, req.controller, true);
            if (!req.additive)
            {
                loadedLevelName = req.name;
                loadedLevel = req.index;
                Time.levelLoadTime = Time.time_;
                foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, "OnLevelWasLoaded", req.index);
            }
            if (req.op != null) req.op.Complete();
        }
    }
}
