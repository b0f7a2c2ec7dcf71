// Stand-in for the Unity player loop and input: the host side of the Unity stand-in, which boots the
// game's scripts on .NET, runs frames, taps objects by path, quits, and lists what is on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class UnityHost
    {
        public static Action<string> Output { get; set; } = Console.WriteLine;
        public static List<string> Lines { get; } = new List<string>();
        public static string PrefsPath { get; set; } = "player.prefs";
        public static List<string> OpenedUrls { get; } = new List<string>();

        public static void Log(string line)
        {
            Lines.Add(line);
            Output?.Invoke(line);
        }

        /// Forgets the whole game world: objects, prefabs, camera, time, Android traffic, tweens, clips, loaded prefs, lines.
        public static void Reset()
        {
            Scene.Clear();
            Resources.Clear();
            Camera.all.Clear();
            Time.time = 0; Time.deltaTime = 0;
            Screen.width = 1080; Screen.height = 1920;
            EventSystem.current = null;
            AndroidActivity.Reset();
            OpenedUrls.Clear();
            PlayerPrefs.Forget();
            DG.Tweening.DOTween.HostReset();
            Animation.running.Clear();
            GameAnalyticsSDK.GameAnalytics.HostReset();
            Umeng.Analytics.HostReset();
            Lines.Clear();
        }

        /// Runs every [RuntimeInitializeOnLoadMethod] static method of the game assembly.
        public static void Boot(Assembly game)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            int[] order = { 4, 3, 2, 1, 0 };   // by load type: SubsystemRegistration first, AfterSceneLoad last
            var methods = game.GetTypes().SelectMany(t => t.GetMethods(flags))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(p => p.a != null)
                .OrderBy(p => Array.IndexOf(order, (int)p.a.loadType)).ToList();
            foreach (var p in methods) Scene.Invoke(p.m, null, null);
        }

        /// One frame: Android answers, Start of new behaviours, Update, tweens, animation clips, scroll notices.
        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            AndroidActivity.Deliver();
            foreach (MonoBehaviour mb in Scene.behaviours.ToArray())
                if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Scene.Call(mb, "Start"); }
            // Only Start and Update are called by this frame; Unity's loop also calls FixedUpdate
            // and LateUpdate.
            foreach (MonoBehaviour mb in Scene.behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Scene.Call(mb, "Update");
            DG.Tweening.DOTween.Tick(dt);
            Animation.Tick(dt);
            foreach (MonoBehaviour mb in Scene.behaviours.ToArray())
                if (mb is ScrollRect sr && !mb.destroyed && mb.isActiveAndEnabled) sr.Notice();
        }

        public static void Run(float seconds, float dt = 0.05f)
        {
            double left = seconds;
            while (left > 1e-6)
            {
                float step = (float)Math.Min(dt, left);
                Frame(step);
                left -= step;
            }
        }

        /// "Root/child/grandchild" from a root object's name, inactive ones too; creates nothing.
        public static GameObject Find(string path) => Scene.FindPath(path);

        public static bool Tap(string path) => Pointer(path, "tap", true, true);
        public static bool Press(string path) => Pointer(path, "press", true, false);
        public static bool Release(string path) => Pointer(path, "release", false, true);

        public static bool Hold(string path, float seconds)
        {
            if (!Press(path)) return false;
            Run(seconds);
            return Release(path);
        }

        private static bool Pointer(string path, string what, bool down, bool up)
        {
            GameObject go = Find(path);
            if (go == null || !go.activeInHierarchy)
            {
                Log("[Host] cannot " + what + " " + path);
                return false;
            }
            // Position stays at zero here; Unity fills it with the pointer's screen position.
            var data = new PointerEventData(EventSystem.current);
            // Events go only to components on the object at the path, with no raycast, so
            // raycastTarget and objects lying on top play no part; Unity's input module sends them
            // to the topmost raycast hit and passes them up to the nearest parent that handles
            // them.
            if (down) foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.Fire(EventTriggerType.PointerDown, data);
            if (!up) return true;
            foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.Fire(EventTriggerType.PointerUp, data);
            if (!go.activeInHierarchy) return true;
            foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.Fire(EventTriggerType.PointerClick, data);
            foreach (Button b in go.GetComponents<Button>())
                if (b.interactable && b.enabled) b.onClick.Invoke();
            return true;
        }

        /// Moves the ScrollRect's content at path and fires its onValueChanged.
        public static bool Scroll(string path, Vector2 anchoredPosition)
        {
            ScrollRect sr = Find(path)?.GetComponents<ScrollRect>().FirstOrDefault();
            if (sr == null || sr.content == null)
            {
                Log("[Host] cannot scroll " + path);
                return false;
            }
            sr.content.anchoredPosition = anchoredPosition;
            sr.seen = anchoredPosition;
            sr.onValueChanged.Invoke(anchoredPosition);
            return true;
        }

        /// OnApplicationPause(true), then OnApplicationQuit, on every live behaviour; then PlayerPrefs.Save().
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Scene.behaviours.ToArray()) if (!mb.destroyed && mb.awoken) Scene.Call(mb, "OnApplicationPause", true);
            foreach (MonoBehaviour mb in Scene.behaviours.ToArray()) if (!mb.destroyed && mb.awoken) Scene.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// Every enabled Text active in the hierarchy, in hierarchy order: full path and text.
        public static List<KeyValuePair<string, string>> Texts()
        {
            var list = new List<KeyValuePair<string, string>>();
            void Walk(GameObject go, string path)
            {
                if (!go.activeSelf) return;
                foreach (Text t in go.GetComponents<Text>()) if (t.enabled) list.Add(new KeyValuePair<string, string>(path, t.text));
                foreach (Transform c in go.transform.children) Walk(c.gameObject, path + "/" + c.name);
            }
            foreach (GameObject root in Scene.roots.ToArray()) Walk(root, root.name);
            return list;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
