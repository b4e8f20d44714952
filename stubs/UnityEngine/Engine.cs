// Stand-in for the Unity player loop: scene bookkeeping, activation, the frame order, coroutines, Destroy and LoadLevel.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static bool CreatingAssets { get; set; }
        public static Action<string> SceneBuilder;
        public static Dictionary<string, int> BuildIndex = new Dictionary<string, int>();
        public static bool QuitRequested { get; internal set; }

        internal static List<GameObject> s_GameObjects = new List<GameObject>();
        internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static List<Coroutine> s_FixedWaiters = new List<Coroutine>();
        internal static List<Object> s_PendingDestroy = new List<Object>();
        internal static List<GameObject> s_Pending = new List<GameObject>();
        internal static int s_Suspend;
        internal static string s_PendingLevel;

        // Objects created between BeginScene and EndScene get Awake/OnEnable at EndScene, in creation order.
        public static void BeginScene() => s_Suspend++;
        public static void EndScene() => Resume();

        internal static void Resume()
        {
            if (s_Suspend > 0 && --s_Suspend > 0) return;
            GameObject[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (GameObject go in pending)
            {
                go.m_PendingActivation = false;
                if (!go.m_Destroyed) RefreshTree(go);
            }
        }

        // Root GameObjects of the scene (active or not, never assets).
        public static GameObject[] AllSceneObjects() =>
            s_GameObjects.FindAll(go => !go.m_Destroyed && go.m_Transform.m_Parent == null).ToArray();

        // Sends a message to every MonoBehaviour on an active scene object.
        internal static void Broadcast(string methodName, object value = null)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                    Messages.Send(mb, methodName, value);
        }

        // What quitting does: OnApplicationQuit to every MonoBehaviour, PlayerPrefs.Save(), every object destroyed.
        public static void Shutdown()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Messages.Send(mb, "OnApplicationQuit", null);
            PlayerPrefs.Save();
            foreach (GameObject go in AllSceneObjects()) DestroyGameObject(go);
            Compact();
        }

        public static void Frame(float deltaTime)
        {
            Time.s_FrameCount++;
            Time.s_UnscaledDelta = deltaTime;
            // deltaTime is used as given, whereas Unity first clamps it to Time.maximumDeltaTime.
            Time.s_Delta = deltaTime * Time.timeScale;
            Time.s_Time += Time.s_Delta;
            Input.BeginFrame();

            // (1) Start before the first Update
            MonoBehaviour[] starts = s_StartQueue.ToArray();
            s_StartQueue.Clear();
            foreach (MonoBehaviour mb in starts)
            {
                mb.m_StartQueued = false;
                if (mb.m_Destroyed || !mb.m_Running || mb.m_Started) continue;
                mb.m_Started = true;
                Messages.Send(mb, "Start", null);
            }

            // (2) fixed steps: FixedUpdate, physics, WaitForFixedUpdate
            int steps = 0;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                // After 10 fixed steps in one frame, the remaining time is dropped and fixed time
                // jumps to the frame time. For example, fixedDeltaTime 0.02 and a 0.5 s frame owe
                // 25 steps, but only 10 run. Unity bounds catch-up by maximumDeltaTime instead, so
                // its step count can differ.
                if (++steps > 10) { Time.s_FixedTime = Time.s_Time; break; }
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                for (int i = 0, n = s_Behaviours.Count; i < n; i++)
                {
                    MonoBehaviour mb = s_Behaviours[i];
                    if (mb.m_FixedUpdate != null && mb.m_Running && mb.m_Started) Run(mb.m_FixedUpdate);
                }
                Rigidbody.Step(Time.fixedDeltaTime);
                Coroutine[] waiters = s_FixedWaiters.ToArray();
                s_FixedWaiters.Clear();
                foreach (Coroutine c in waiters)
                    if (!c.m_Done && c.m_Wait == 2) Step(c);
                Time.s_InFixed = false;
            }

            // (3) Update; a behaviour enabled during the pass joins it in the next frame, as in Unity
            foreach (MonoBehaviour mb in s_Behaviours.FindAll(b => b.m_Update != null && b.m_Running && b.m_Started))
                if (mb.m_Running) Run(mb.m_Update);

            // (4) coroutines waiting for a frame or for seconds
            for (int i = 0, n = s_Coroutines.Count; i < n; i++)
            {
                Coroutine c = s_Coroutines[i];
                if (c.m_Done || Time.s_FrameCount < c.m_Frame) continue;
                if (c.m_Wait == 0 || c.m_Wait == 1 && Time.time >= c.m_Until) Step(c);
            }

            // (5) LateUpdate
            for (int i = 0, n = s_Behaviours.Count; i < n; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (mb.m_LateUpdate != null && mb.m_Running && mb.m_Started) Run(mb.m_LateUpdate);
            }

            // (6) end of frame
            if (s_PendingDestroy.Count > 0)
            {
                Object[] due = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in due) DestroyNow(o);
            }
            if (s_PendingLevel != null) LoadLevelNow();
            Input.EndFrame();
            Compact();
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Compact()
        {
            s_GameObjects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            Rigidbody.s_Bodies.RemoveAll(rb => rb.m_Destroyed);
        }

        // ---- activation ----

        internal static void RegisterGameObject(GameObject go)
        {
            if (go.m_IsAsset) return;
            s_GameObjects.Add(go);
            if (s_Suspend > 0) AddPending(go);
        }

        static void AddPending(GameObject go)
        {
            if (go.m_PendingActivation) return;
            go.m_PendingActivation = true;
            s_Pending.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) RefreshBehaviour(mb);
        }

        internal static void Refresh(GameObject go)
        {
            if (go == null || go.m_IsAsset) return;
            if (s_Suspend > 0) AddPending(go);
            else RefreshTree(go);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.m_GameObject.m_IsAsset) return;
            if (s_Suspend > 0) AddPending(mb.m_GameObject);
            else UpdateState(mb);
        }

        static void RefreshTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) UpdateState(mb);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                RefreshTree(child.m_GameObject);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity and `enabled`.
        static void UpdateState(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject.m_IsAsset) return;
            GameObject go = mb.m_GameObject;
            bool active = go.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Register(mb);
                Messages.Send(mb, "Awake", null);
                if (mb.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            bool run = active && mb.enabled;
            if (run && !mb.m_Running)
            {
                mb.m_Running = true;
                if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; s_StartQueue.Add(mb); }
                Messages.Send(mb, "OnEnable", null);
            }
            else if (!run && mb.m_Running)
            {
                mb.m_Running = false;
                Messages.Send(mb, "OnDisable", null);
            }
            if (!go.activeInHierarchy && mb.m_CoroutineCount > 0) StopCoroutines(mb, null);
        }

        static void Register(MonoBehaviour mb)
        {
            if (mb.m_Registered) return;
            mb.m_Registered = true;
            mb.m_Update = Messages.Delegate(mb, "Update");
            mb.m_FixedUpdate = Messages.Delegate(mb, "FixedUpdate");
            mb.m_LateUpdate = Messages.Delegate(mb, "LateUpdate");
            s_Behaviours.Add(mb);
        }

        // ---- destruction ----

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) { Disable(mb); Destroyed(mb); }
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject root)
        {
            if (root.m_Destroyed) return;
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Disable(mb);
            foreach (GameObject go in all)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Destroyed(mb);
            root.m_Transform.m_Parent?.m_Children.Remove(root.m_Transform);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.m_GameObject, all);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_Running) return;
            mb.m_Running = false;
            Messages.Send(mb, "OnDisable", null);
        }

        static void Destroyed(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (mb.m_Awoken) Messages.Send(mb, "OnDestroy", null);
            StopCoroutines(mb, null);
            mb.m_Destroyed = true;
        }

        // ---- LoadLevel ----

        static void LoadLevelNow()
        {
            string name = s_PendingLevel;
            s_PendingLevel = null;
            foreach (GameObject go in AllSceneObjects())
                if (!go.m_DontDestroy) DestroyGameObject(go);
            BeginScene();
            try { SceneBuilder?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            EndScene();
            // A level name missing from BuildIndex is still built by SceneBuilder and reports
            // index -1. Unity instead refuses to load a scene that is not in the build settings
            // and logs an error.
            Application.s_LoadedLevel = BuildIndex.TryGetValue(name, out int index) ? index : -1;
            Application.isLoadingLevel = false;
            Broadcast("OnLevelWasLoaded", Application.s_LoadedLevel);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy || mb.m_GameObject.m_IsAsset)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = mb, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(c);
            mb.m_CoroutineCount++;
            Step(c);
            return c;
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.m_Done) return;
            if (!more) { Finish(c); return; }
            c.m_Frame = Time.s_FrameCount + 1;
            switch (c.m_Routine.Current)
            {
                case WaitForSeconds w:
                    c.m_Wait = 1;
                    c.m_Until = Time.time + w.m_Seconds;
                    break;
                case WaitForFixedUpdate _:
                    c.m_Wait = 2;
                    s_FixedWaiters.Add(c);
                    break;
                case Coroutine sub:
                    WaitOn(c, sub);
                    break;
                case IEnumerator nested:
                    WaitOn(c, StartCoroutine(c.m_Owner, nested, null));
                    break;
                default:
                    // Any other yielded value, WaitForEndOfFrame included, waits one frame and
                    // resumes in step (4) of the next Frame. Unity resumes WaitForEndOfFrame at
                    // the end of the current frame and waits on an AsyncOperation until it is
                    // done.
                    c.m_Wait = 0;
                    break;
            }
        }

        static void WaitOn(Coroutine c, Coroutine sub)
        {
            if (sub == null || sub.m_Done) { c.m_Wait = 0; return; }
            c.m_Wait = 3;
            c.m_WaitingOn = sub;
            (sub.m_Waiters ??= new List<Coroutine>()).Add(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Owner.m_CoroutineCount--;
            if (c.m_Waiters == null) return;
            foreach (Coroutine w in c.m_Waiters)
                if (!w.m_Done && w.m_Wait == 3 && w.m_WaitingOn == c)
                {
                    w.m_WaitingOn = null;
                    Step(w);
                }
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            if (mb.m_CoroutineCount == 0) return;
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == (object)mb && !c.m_Done && (match == null || match(c)))
                {
                    c.m_Done = true;
                    mb.m_CoroutineCount--;
                }
        }
    }
}
