// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject) and for the game's Android
// activity with its ad network, for running the game's scripts on .NET. Calls are logged and kept;
// answers go back as UnitySendMessage does: queued, delivered next frame to "SDKSupervisor".
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        internal AndroidJavaObject() { }
        public void Dispose() { }
        public virtual void Call(string methodName, params object[] args) =>
            UnityHost.Log("[Android] " + methodName + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a ?? "null")) + ")");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)AndroidActivity.Current;
            UnityHost.Log("[Android] no static " + className + "." + fieldName);
            return default;
        }
    }

    /// UnityPlayer.currentActivity: logs every call; showAds plays the ad at once and answers.
    public sealed class AndroidActivity : AndroidJavaObject
    {
        internal static readonly AndroidActivity Current = new AndroidActivity();
        public static readonly List<(string Method, object[] Args)> Calls = new List<(string Method, object[] Args)>();
        private static readonly List<string> queue = new List<string>();
        private static bool announced;

        public override void Call(string methodName, params object[] args)
        {
            base.Call(methodName, args);
            Calls.Add((methodName, args ?? new object[0]));
            if (methodName != "showAds") return;
            using JsonDocument doc = JsonDocument.Parse((string)args[0]);
            int adType = doc.RootElement.GetProperty("adType").GetInt32();
            if (adType == 2) Answer(1, adType, "reward", 1);
            if (adType == 1 || adType == 2) Answer(2, adType, "adPlayStatus", 0);
            Answer(0, adType, "hasAd", 1);
        }

        private static void Answer(int msgType, int adType, string field, int value) =>
            queue.Add("{\"function\":\"receivedAdMsg\",\"msgType\":" + msgType + ",\"adType\":" + adType + ",\"" + field + "\":" + value + "}");

        internal static void Reset() { Calls.Clear(); queue.Clear(); announced = false; }

        /// Delivers what was queued before this frame (on the first frame, first the three ads on offer).
        internal static void Deliver()
        {
            var batch = new List<string>();
            if (!announced)
            {
                announced = true;
                for (int t = 0; t < 3; t++) batch.Add("{\"function\":\"receivedAdMsg\",\"msgType\":0,\"adType\":" + t + ",\"hasAd\":1}");
            }
            batch.AddRange(queue);
            queue.Clear();
            foreach (string json in batch)
            {
                GameObject target = GameObject.Find("SDKSupervisor");
                if (target == null) { UnityHost.Log("[Android] no SDKSupervisor for " + json); continue; }
                UnityHost.Log("[Android] answer " + json);
                target.SendMessage("ReceiveMessage", json);
            }
        }
    }
}
