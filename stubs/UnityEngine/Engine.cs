// Stand-in for Unity's player loop (Unity engine, host API): the host resets the engine, registers scene builders and steps
// frames; inside, the lifecycle (Awake/OnEnable/Start/Update/.../OnDisable/OnDestroy) runs in Unity's order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();     // live GameObjects, creation order
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();     // awoken Behaviours, Awake order
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static double fixedAccumulator;
        internal static bool inFrame;

        public static int frameCount;
        // Set by Application.Quit.
        public static bool quitRequested;
        static readonly List<Action> nextFrame = new List<Action>();           // callbacks a stand-in service answers on the next frame

        // ---- host API ----
        public static void Reset(string persistentDataPath)
        {
            PlayerPrefs.Flush();
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            Coroutines.Reset();
            Input.Reset();
            Time.Reset();
            SceneManager.Reset();
            frameCount = 0;
            fixedAccumulator = 0;
            inFrame = false;
            quitRequested = false;
            nextFrame.Clear();
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            SocialPlatforms.Impl.LocalPlayer.instance.Reset();
            Purchasing.UnityPurchasing.TakeApproval();   // an approval a test left unused ends with its game
        }

        // Build index = registration order (first = 0); registering a name again replaces its builder.
        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        // One frame of 1/60 s.
        public static void Step()
        {
            inFrame = true;
            frameCount++;
            Input.BeginFrame();
            float dt = Time.frameLength * Time.timeScale;
            Time.realTime += Time.frameLength;
            Time.scaledTime += dt;

            Action[] due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in due)
            {
                try { a(); }
                catch (Exception e) { Report(e); }
            }
            RunStarts();
            fixedAccumulator += dt;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator + 1e-6 >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.currentDelta = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                try { Physics2D.Step(Time.fixedDeltaTime); }
                catch (Exception e) { Report(e); }
                RunStarts();
            }
            Time.currentDelta = dt;

            Broadcast("Update");
            Coroutines.RunFrame();
            Coroutines.RunInvokes();
            Broadcast("LateUpdate");
            Coroutines.RunEndOfFrame();
            ProcessDestroys(false);
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            PlayerPrefs.Flush();
            inFrame = false;
            SceneManager.LoadPending();
        }

        // Step() until that much unscaled time has passed.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        // A service's answer that comes on a later frame, as the platform's would.
        internal static void NextFrame(Action a) { nextFrame.Add(a); }

        // ---- lifecycle ----
        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (SceneManager.building) go.pendingLoad = true;
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogException(e);
        }

        // Calls a per-frame message on every started, enabled Behaviour on an active GameObject.
        static void Broadcast(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.started && b.enableDelivered && !b.destroyed) Messages.Call(b, message);
        }

        // Start before a Behaviour's first FixedUpdate/Update (again for Behaviours that appear during Start).
        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (Behaviour b in behaviours.ToArray())
                {
                    if (b.started || !b.enableDelivered || b.destroyed) continue;
                    b.started = true;
                    any = true;
                    object result;
                    Messages.Call(b, "Start", out result);
                    if (result is System.Collections.IEnumerator && b is MonoBehaviour && !b.destroyed)
                        ((MonoBehaviour)b).StartCoroutine((System.Collections.IEnumerator)result);
                }
                if (!any) return;
            }
        }

        internal static void AwakeAndEnable(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Messages.Call(b, "Awake");
            }
            if (b.enabled && !b.enableDelivered && !b.destroyed && b.owner.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b.enableDelivered) return;
            b.enableDelivered = true;
            Messages.Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enableDelivered) return;
            b.enableDelivered = false;
            Messages.Call(b, "OnDisable");
        }

        // The GameObject has just become active in the hierarchy: Awake/OnEnable on it and its active children.
        internal static void Activate(GameObject go)
        {
            if (go.pendingLoad || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Behaviour b = c as Behaviour;
                if (b != null && !b.destroyed) AwakeAndEnable(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.owner.activeSelfField && go.activeInHierarchy) Activate(child.owner);
        }

        // The GameObject has just become inactive in the hierarchy: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null) continue;
                Disable(b);
                if (b is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.owner.activeSelfField) Deactivate(child.owner);
        }

        // Sends a parameterless message to every awoken Behaviour on an active GameObject (OnApplicationQuit).
        internal static void SendToAll(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (!b.destroyed && b.owner.activeInHierarchy) Messages.Call(b, message);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, delay > 0f ? Time.scaledTime + delay : double.MinValue));
        }

        // At the end of a frame: the due destroys (all of them when everything goes).
        internal static void ProcessDestroys(bool all)
        {
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                if (!all && destroyQueue[i].Value > Time.scaledTime + 1e-5) continue;
                Object obj = destroyQueue[i].Key;
                destroyQueue.RemoveAt(i--);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy && !go.pendingLoad) Deactivate(go);
                DestroyTree(go);
                Transform p = go.transform.parentTransform;
                if (p != null) p.children.Remove(go.transform);
            }
            else if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (comp != null)
            {
                Behaviour b = comp as Behaviour;
                if (b != null) DestroyBehaviour(b);
                comp.owner.components.Remove(comp);
                comp.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.owner);
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null) DestroyBehaviour(b);
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        static void DestroyBehaviour(Behaviour b)
        {
            Disable(b);
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null) { Coroutines.StopAll(mb); Coroutines.CancelInvoke(mb, null); }
            if (b.awoken && !b.destroyed) Messages.Call(b, "OnDestroy");
            b.destroyed = true;
        }
    }
}
