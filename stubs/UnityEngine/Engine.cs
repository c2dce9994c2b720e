// Engine stand-in: the frame loop that the engine runs (Awake, OnEnable, Start, the physics step, Update, coroutines, Invoke,
// LateUpdate, OnGUI, end of frame, Destroy, scene loads). The example and the tests call Engine.Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static readonly List<string[]> nativeMessages = new List<string[]>();
        internal static string pendingScene;

        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Update(float dt = 1f / 30f)
        {
            Time.Advance(dt);
            RunNativeMessages();
            RunStarts();
            Physics.Step();
            ForEachBehaviour("Update");
            RunInvokes();
            RunCoroutines(false);
            ForEachBehaviour("LateUpdate");
            ForEachBehaviour("OnGUI");
            RunCoroutines(true);
            // Delayed destroys fall due here, after OnGUI and the end-of-frame coroutines; Unity
            // carries them out after the Update loop and before rendering, so ahead of
            // WaitForEndOfFrame.
            RunDestroys();
            Input.EndFrame();
            SceneManagement.SceneManager.FinishLoad();
        }

        /// <summary>Runs frames of dt seconds for the given unscaled time.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += dt) Update(dt);
        }

        /// <summary>Destroys every object and clears the clock, the prefs and the input: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (Object.Alive(go) && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); nativeMessages.Clear();
            Native.NativeActivity.Reset();
            pendingScene = null;
            SceneManagement.SceneManager.Reset();
            Physics.Reset();
            Time.ResetClock();
            PlayerPrefs.DeleteAll();
            Input.Clear();
            Screen.SetResolution(480, 320, true);
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }

        /// <summary>The native layer's message to a scene object by name, delivered at the start of the next frame.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            nativeMessages.Add(new[] { gameObjectName, methodName, message });
        }

        static void RunNativeMessages()
        {
            foreach (string[] m in nativeMessages.ToArray())
            {
                nativeMessages.Remove(m);
                GameObject target = GameObject.Find(m[0]);
                if (target != null) target.SendMessage(m[1], m[2], SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>A new prefab asset, as a project's prefab is: out of the scene and getting no messages, it
        /// and what is added under it; Instantiate makes scene copies of it.</summary>
        public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

        internal static void Quit() { ForEachBehaviour("OnApplicationQuit"); }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => Object.Alive(g) && !g.isAsset).ToArray();
        }

        internal static IEnumerable<GameObject> RootObjects()
        {
            return SceneObjects().Where(g => g.transform.parent == null);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            // Only the DefaultExecutionOrder attribute sets the order, and equal orders keep the
            // order the objects were registered in, whereas Unity gives no fixed order among them.
            return list.OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToList();
        }

        static bool Running(MonoBehaviour b)
        {
            return Object.Alive(b) && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.started || !Running(b)) continue;
                    b.started = again = true;
                    CallMessage(b, "OnApplicationPause", false, false);
                    if (CallMethod(b, "Start", null) is IEnumerator routine) StartCoroutine(b, routine, null);
                }
            }
        }

        static void ForEachBehaviour(string message, object arg = null)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (Running(b) && (b.started || message.StartsWith("OnApplication"))) CallMessage(b, message, arg, false);
        }

        // ---- awake, enable, disable, destroy ----

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb))
            {
                c.awoken = true;
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null, false);
            }
            if (Object.Alive(mb) && mb.enabled && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnEnable", null, false);
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            foreach (GameObject go in Changed(root).ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    if (nowActive) Wake(c);
                    else if (c is MonoBehaviour mb && mb.awoken)
                    {
                        if (mb.enabled) CallMessage(mb, "OnDisable", null, false);
                        StopCoroutines(mb, co => true);
                    }
                }
        }

        static IEnumerable<GameObject> Changed(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    foreach (GameObject g in Changed(child.gameObject)) yield return g;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            // A prefab asset is skipped without a message; Unity also refuses to destroy an asset
            // this way but logs an error.
            if (obj is GameObject go && go.isAsset) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                foreach (GameObject g in go.SelfAndDescendants().ToArray())
                    foreach (Component c in g.components.ToArray()) Unload(c, wasActive && g.activeInHierarchy);
                foreach (GameObject g in go.SelfAndDescendants().ToArray()) g.destroyed = true;
                go.transform.SetParentRaw(null);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Unload(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Unload(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (active && mb.enabled) CallMessage(mb, "OnDisable", null, false);
                CallMessage(mb, "OnDestroy", null, false);
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
            }
            c.destroyed = true;
        }

        static void RunDestroys()
        {
            foreach (var pair in destroys.ToArray())
                if (pair.Value <= Time.time)
                {
                    destroys.Remove(pair);
                    DestroyNow(pair.Key);
                }
            objects.RemoveAll(g => g.destroyed);
        }

        /// <summary>Destroys the scene's objects that are not kept across loads.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in RootObjects().ToArray())
                if (!go.keepOnLoad) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
        }

        // ---- messages by name ----

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (!methodCache.TryGetValue(key, out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                methodCache[key] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>Calls a method by name with no argument or one; answers its result.</summary>
        internal static object CallMethod(MonoBehaviour target, string name, object arg)
        {
            MethodInfo[] methods = Methods(target.GetType(), name);
            MethodInfo m = arg == null
                ? methods.FirstOrDefault(x => x.GetParameters().Length == 0) ?? methods.FirstOrDefault()
                : methods.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                    ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Calls a message on a behaviour if it has one; answers whether it had.</summary>
        internal static bool CallMessage(MonoBehaviour target, string name, object arg, bool send)
        {
            if (Methods(target.GetType(), name).Length == 0) return false;
            object result = CallMethod(target, name, arg);
            if (result is IEnumerator routine && send) StartCoroutine(target, routine, name);
            return true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                return;
            }
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeTime && Time.frameCount > co.waitFrame;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return Time.frameCount > co.waitFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !Object.Alive(co.owner)) { coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && which(co))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.OrderBy(x => x.time).ToArray())
            {
                if (!invokes.Contains(e) || e.time > Time.time) continue;
                if (!Object.Alive(e.owner)) { invokes.Remove(e); continue; }
                invokes.Remove(e);
                CallMethod(e.owner, e.method, null);
            }
        }
    }
}
