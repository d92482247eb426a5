// The host side of the stand-in Unity engine (not a Unity API): the frame loop, Unity messages, coroutines, invokes, destroys, cloning and scene builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Stubs
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<UnityEngine.Object, float>> s_Destroys = new List<KeyValuePair<UnityEngine.Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        static int s_Building;
        internal static bool Building { get { return s_Building > 0; } }
        static float s_FixedAccumulator;
        internal static Touch[] Touches = new Touch[0];
        internal static Scene CurrentSceneOverride;

        /// <summary>Errors the game's code threw inside Unity messages, coroutines or invokes (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Mouse state the host sets: Input.mousePosition and Input.GetMouseButton(0).</summary>
        public static Vector3 MousePosition;
        public static bool MouseDown;
        /// <summary>What EventSystem.IsPointerOverGameObject answers.</summary>
        public static bool PointerOverUI;

        class InvokeEntry { public MonoBehaviour Target; public string Method; public float Time; public float Repeat; }

        /// <summary>Registers the code that builds a scene's objects when SceneManager loads it by that name.</summary>
        public static void RegisterScene(string name, Action build) { Builders[name] = build; }

        /// <summary>Sets the touches that Input reports for the next frame only.</summary>
        public static void SetTouches(params Touch[] touches) { Touches = touches; }

        public static void SetScreen(int width, int height, float dpi) { Screen.s_Width = width; Screen.s_Height = height; Screen.s_Dpi = dpi; }

        /// <summary>Runs a builder as a scene load does: Awake and OnEnable wait until every object and link is made.</summary>
        public static void Build(Action build)
        {
            int first = s_Objects.Count;
            s_Building++;
            try { build(); }
            finally { s_Building--; }
            foreach (var go in s_Objects.Skip(first).ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy) WakeObject(go);
        }

        /// <summary>Clears the whole world: objects end as an unload ends them, then scenes, time, input and the prefs cache are reset; builders stay.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); Errors.Clear();
            Time.time = Time.unscaledTime = Time.fixedTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; s_FixedAccumulator = 0f;
            Touches = new Touch[0]; MousePosition = Vector3.zero; MouseDown = false; PointerOverUI = false;
            SceneManager.ResetScenes();
            PlayerPrefs.s_Values = null;
            Physics.ResetPairs();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.ResetState();
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
        public static void StepSeconds(float seconds) { Step(Mathf.CeilToInt(seconds / FrameTime - 0.001f)); }

        static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            float scaled = FrameTime * Time.timeScale;
            s_FixedAccumulator += scaled;
            while (Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.time = Time.fixedTime;
                // Unlike Unity, which runs a script's Start before its first FixedUpdate, this
                // loop also reaches behaviours whose Start has not run yet, since the Start pass
                // comes after it.
                foreach (var b in LiveBehaviours()) Call(b, "FixedUpdate", null);
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = scaled;
            Time.time = Time.fixedTime + s_FixedAccumulator;
            foreach (var b in LiveBehaviours())
                if (!b.m_Started && b.m_Live && !b.m_Destroyed)
                {
                    b.m_Started = true;
                    if (Call(b, "Start", null) is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
                }
            foreach (var b in LiveBehaviours()) if (b.m_Live && b.m_Started) Call(b, "Update", null);
            RunCoroutines(false);
            RunInvokes();
            foreach (var b in LiveBehaviours()) if (b.m_Live && b.m_Started) Call(b, "LateUpdate", null);
            SceneManager.Tick();
            RunCoroutines(true);
            // Destroys that are due happen only after the end-of-frame coroutines have resumed,
            // whereas Unity finishes them before rendering and so before WaitForEndOfFrame code
            // runs.
            foreach (var d in s_Destroys.ToArray())
                if (d.Value <= Time.time) { s_Destroys.Remove(d); if (!d.Key.m_Destroyed) DestroyNow(d.Key); }
            Touches = new Touch[0];
        }

        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(o => !o.m_Destroyed).ToArray(); }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (var c in go.Components) if (c is Behaviour b && b.m_Live) list.Add(b);
            return list;
        }

        // ---- messages ----

        static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract)
                    .OrderBy(x => x.GetParameters().Length == argCount ? 0 : 1).FirstOrDefault();
            return s_Methods[key] = m;
        }

        /// <summary>Calls a method by name, as Unity sends a message: private ones too; errors are logged.</summary>
        public static object Call(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return null;
            var args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        // ---- life cycle ----

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static Scene CurrentScene { get { return CurrentSceneOverride.IsValid() ? CurrentSceneOverride : SceneManager.GetActiveScene(); } }
        internal static Scene DontDestroyScene { get { return SceneManager.DontDestroyScene; } }

        internal static void ComponentAdded(Component c)
        {
            if (s_Building == 0 && c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.m_Destroyed) return;
            if (!c.m_Awoken) { c.m_Awoken = true; Call(c, "Awake", null); }
            Enable(c);
        }

        static void WakeObject(GameObject go)
        {
            foreach (var c in go.Components.ToArray()) Wake(c);
        }

        internal static void Enable(Component c)
        {
            if (c is Behaviour b && b.enabled && !c.m_Live && c.m_Awoken && !c.m_Destroyed && c.gameObject != null && c.gameObject.activeInHierarchy)
            {
                c.m_Live = true;
                Call(c, "OnEnable", null);
            }
        }

        internal static void Disable(Component c)
        {
            if (!c.m_Live) return;
            c.m_Live = false;
            Call(c, "OnDisable", null);
        }

        internal static void HierarchyActivationChanged(GameObject go, bool nowActive)
        {
            if (s_Building > 0 && nowActive) return;
            if (nowActive) WakeObject(go);
            else
            {
                foreach (var c in go.Components.ToArray()) Disable(c);
                StopCoroutines(null, co => co.Owner != null && co.Owner.gameObject == go);
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) HierarchyActivationChanged(child.gameObject, nowActive);
        }

        internal static void ScheduleDestroy(UnityEngine.Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<UnityEngine.Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.Components.ToArray()) DestroyComponent(c);
                go.transform.parent?.m_Children.Remove(go.transform);
                go.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject?.Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            Disable(c);
            if (c.m_Awoken) Call(c, "OnDestroy", null);
            c.m_Destroyed = true;
            StopCoroutines(null, co => co.Owner == c);
            s_Invokes.RemoveAll(i => i.Target == c);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.gameObject != null && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner };
            c.Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_Coroutines.ToArray())
                if ((owner == null || c.Owner == owner) && which(c)) { c.Done = true; s_Coroutines.Remove(c); }
        }

        static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); moved = false; c.Stack.Clear(); }
                if (!moved)
                {
                    if (c.Stack.Count > 0) c.Stack.Pop();
                    if (c.Stack.Count == 0) { c.Done = true; s_Coroutines.Remove(c); }
                    continue;
                }
                var y = top.Current;
                c.Waiting = y;
                c.LastFrame = Time.frameCount;
                if (y is IEnumerator e2) { c.Stack.Push(e2); continue; }
                if (y is WaitForSeconds w) c.WaitUntilTime = Time.time + w.m_Seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.Done) continue;
                if (c.Owner.m_Destroyed) { c.Done = true; s_Coroutines.Remove(c); continue; }
                var w = c.Waiting;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.WaitUntilTime;
                else if (w is Coroutine other) ready = other.Done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = Time.frameCount > c.LastFrame;
                if (ready) Advance(c);
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Target = target, Method = method, Time = Time.time + time, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method) { s_Invokes.RemoveAll(i => i.Target == target && i.Method == method); }

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.Time > Time.time || !s_Invokes.Contains(i)) continue;
                if (i.Repeat > 0f) i.Time += i.Repeat; else s_Invokes.Remove(i);
                Call(i.Target, i.Method, null);
            }
        }

        // ---- Instantiate ----

        internal static UnityEngine.Object Clone(UnityEngine.Object original, Transform parent, bool worldPositionStays)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            s_Building++;
            GameObject clone;
            try
            {
                clone = CloneHierarchy(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            }
            finally { s_Building--; }
            if (s_Building == 0 && clone.activeInHierarchy) WakeTree(clone);
            return original is GameObject ? clone : (UnityEngine.Object)map[original];
        }

        static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            WakeObject(go);
            foreach (Transform child in go.transform) WakeTree(child.gameObject);
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.CopyLocals(src.transform);
            map[src.transform] = go.transform;
            foreach (var c in src.Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform)
            {
                var childGo = CloneHierarchy(child.gameObject, map);
                childGo.transform.SetParent(go.transform, false);
                if (!child.gameObject.activeSelf) childGo.SetActive(false);
            }
            if (!src.activeSelf) go.SetActive(false);
            return go;
        }

        static bool Serialized(FieldInfo f, bool stubType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (stubType) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(UnityEngine.Object) && t != typeof(object)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                bool stubType = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, stubType)) continue;
                    var value = f.GetValue(src);
                    // Unity copies a UnityEvent field, persistent listeners included, when it
                    // instantiates; this stub skips such fields, so the clone keeps whatever its
                    // constructor left there.
                    if (value is UnityEngine.Events.UnityEventBase) continue;
                    f.SetValue(dst, CopyValue(value, f.FieldType, map));
                }
            }
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return value;
            if (value is UnityEngine.Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), arr.GetType().GetElementType(), map), i);
                return copy;
            }
            var vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value) list.Add(CopyValue(item, vt.GetGenericArguments()[0], map));
                return list;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsValueType && !(value is Delegate) && vt.Assembly != typeof(object).Assembly)
            {
                var copy = Activator.CreateInstance(vt, true);
                CopyFields(value, copy, map);
                return copy;
            }
            // A Dictionary field lands here and is shared by reference between original and clone;
            // Unity does not serialize dictionaries, so its clone keeps the one its own
            // constructor created.
            return value;
        }
    }
}
