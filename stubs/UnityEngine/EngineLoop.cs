// Stand-in for the Unity engine: the player loop (frames, lifecycle calls by reflection, SendMessage, Invoke timers,
// end-of-frame Destroy) and the scene's object lists. The host and tests drive it with Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>
        /// Each Step passes this fixed interval to Time.Advance, so game time moves by the same
        /// amount every frame however long the frame really took, whereas Unity measures the real
        /// time between frames.
        /// </summary>
        public static float FrameTime { get; set; } = 1f / 30f;

        // Scene roots in creation order.
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in sceneObjects.ToArray())
                {
                    if (!go.destroyed && ReferenceEquals(go.transform.parentTransform, null))
                    {
                        yield return go;
                    }
                }
            }
        }

        public static void Step()
        {
            WWW.WaitForInFlight(TimeSpan.FromSeconds(60));
            Time.Advance(FrameTime);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && IsLive(mb))
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine)
                    {
                        CoroutineRunner.Start(mb, routine, "Start");
                    }
                }
            }
            // FixedUpdate runs exactly once per Step, before Update; Unity instead runs it zero,
            // one or several times a frame to keep pace with its fixed timestep.
            CallAll("FixedUpdate");
            CallAll("Update");
            RunInvokes();
            CoroutineRunner.RunFrame();
            CallAll("LateUpdate");
            GUI.BeginFrame();
            // OnGUI is called once per Step here, whereas Unity may call it several times a frame,
            // once for each GUI event such as layout, repaint and input.
            CallAll("OnGUI");
            RunDestroyQueue();
            Input.EndFrame();
        }

        // Clears the whole world (objects, coroutines, timers, caches, input, time) for a fresh boot.
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects)
            {
                MarkDestroyed(go);
            }
            sceneObjects.Clear();
            behaviours.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            CoroutineRunner.running.Clear();
            Resources.ClearCache();
            Input.Reset();
            Time.Reset();
        }

        static bool IsLive(MonoBehaviour mb)
        {
            return mb.enabledFlag && !mb.destroyed && mb.owner.activeInHierarchy;
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && IsLive(mb) && FindMethod(mb.GetType(), method, 0) != null)
                {
                    Call(mb, method);
                }
            }
        }

        internal static object Call(MonoBehaviour mb, string method)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, 0);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Debug.LogError(e.ToString());
        }

        // An instance method by name with that many parameters, private or public, in the type or a base class.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            (Type, string, int) key = (type, name, parameterCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        // SendMessage to every MonoBehaviour of one object; true when any had the method.
        internal static bool Send(GameObject go, string method, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null)
                {
                    continue;
                }
                int preferred = value == null ? 0 : 1;
                MethodInfo m = FindMethod(mb.GetType(), method, preferred) ?? FindMethod(mb.GetType(), method, 1 - preferred);
                if (m == null)
                {
                    continue;
                }
                received = true;
                try
                {
                    m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            return received;
        }

        internal static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectTree(child.owner, tree);
            }
        }

        // The object and the descendants whose own active flags are set (those that follow its active state).
        static void CollectFollowing(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.owner.activeFlag)
                {
                    CollectFollowing(child.owner, tree);
                }
            }
        }

        // After SetActive or reparenting: Awake/OnEnable or OnDisable (and coroutines stopped) down the tree.
        internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.inScene || go.destroyed || go.activeInHierarchy == wasActive)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectFollowing(go, tree);
            bool activating = !wasActive;
            foreach (GameObject obj in tree)
            {
                foreach (Component c in obj.components.ToArray())
                {
                    if (obj.activeInHierarchy != activating)
                    {
                        break;
                    }
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (activating)
                        {
                            AwakeAndEnable(mb);
                        }
                        else
                        {
                            UpdateEnabledState(mb);
                            CoroutineRunner.StopAll(mb);
                        }
                    }
                }
            }
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            UpdateEnabledState(mb);
        }

        // Calls OnEnable or OnDisable when the behaviour's effective enabled state changed.
        internal static void UpdateEnabledState(MonoBehaviour mb)
        {
            bool on = mb.awoken && mb.enabledFlag && !mb.destroyed && !ReferenceEquals(mb.owner, null)
                && mb.owner.inScene && mb.owner.activeInHierarchy;
            if (on && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!on && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        // Components (or GameObjects) of that type on active objects in the scene, in creation order.
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeatRate)
        {
            invokes.Add(new InvokeTimer { target = target, method = method, due = Time.time + delay, repeat = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            foreach (InvokeTimer t in invokes)
            {
                if (ReferenceEquals(t.target, target) && (method == null || t.method == method))
                {
                    t.cancelled = true;
                }
            }
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer t in invokes.ToArray())
            {
                if (t.cancelled || t.due > Time.time)
                {
                    continue;
                }
                if (t.target.destroyed)
                {
                    t.cancelled = true;
                    continue;
                }
                if (t.repeat > 0f)
                {
                    t.due += t.repeat;
                }
                else
                {
                    t.cancelled = true;
                }
                if (FindMethod(t.target.GetType(), t.method, 0) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.target.GetType().Name + "." + t.method
                        + " couldn't be called.");
                    continue;
                }
                Call(t.target, t.method);
            }
            invokes.RemoveAll(t => t.cancelled);
        }

        internal static void QueueDestroy(Object obj, float due)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, due));
        }

        static void RunDestroyQueue()
        {
            for (int round = 0; round < 100; round++)
            {
                List<Object> due = new List<Object>();
                foreach (KeyValuePair<Object, float> item in destroyQueue)
                {
                    if (item.Value <= Time.time)
                    {
                        due.Add(item.Key);
                    }
                }
                if (due.Count == 0)
                {
                    break;
                }
                destroyQueue.RemoveAll(item => item.Value <= Time.time);
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
            sceneObjects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && c.owner.inScene)
                {
                    if (mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                    if (mb.awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                MarkDestroyed(c);
                c.owner.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            if (go.inScene)
            {
                foreach (GameObject obj in tree)
                {
                    foreach (Component c in obj.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.onEnableCalled)
                        {
                            mb.onEnableCalled = false;
                            Call(mb, "OnDisable");
                        }
                    }
                }
                foreach (GameObject obj in tree)
                {
                    foreach (Component c in obj.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        {
                            Call(mb, "OnDestroy");
                        }
                    }
                }
            }
            Transform parent = go.transform.parentTransform;
            if (!ReferenceEquals(parent, null))
            {
                parent.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            foreach (GameObject obj in tree)
            {
                MarkDestroyed(obj);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                MarkDestroyed(c);
            }
        }

        static void MarkDestroyed(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                CoroutineRunner.StopAll(mb);
                CancelInvokes(mb, null);
            }
        }

        sealed class InvokeTimer
        {
            internal MonoBehaviour target;
            internal string method;
            internal float due;
            internal float repeat;
            internal bool cancelled;
        }
    }
}
