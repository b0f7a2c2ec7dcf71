/*
 * Bridges Unity and the current Android activity in both directions. InvokeSDKFunc calls a Java
 * method by name on the activity, and ReceiveMessage parses incoming JSON and dispatches it by its
 * "function" field to the callback registered under that name. The callback table is created in
 * Awake, so registration works right after AddComponent on an active object, because Awake runs
 * immediately there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow.SDKManager
{
    public class AndroidSDKMsgHandler : MonoBehaviour, IinteractionEntity
    {
        /// <summary>
        /// Holds at most one callback per name; the first registration wins, and later ones are
        /// refused with an error.
        /// </summary>
        public Dictionary<string, Callback<SimpleJson.JsonObject>> _funcCollection;

        private void Awake()
        {
            init();
        }

        public void init()
        {
            _funcCollection = new Dictionary<string, Callback<SimpleJson.JsonObject>>();
        }

        public void DeployFunc(string Funcname, params object[] args)
        {
            InvokeSDKFunc(Funcname, args);
        }

        /// <summary>
        /// The call goes out before the callback is registered, and it is still sent when
        /// registration is refused for a duplicate name.
        /// </summary>
        public void DeployFunc(string Funcname, Callback<SimpleJson.JsonObject> _cb, params object[] args)
        {
            InvokeSDKFunc(Funcname, args);
            DeployReceiveFunc(Funcname, _cb);
        }

        public void DeployReceiveFunc(string Funcname, Callback<SimpleJson.JsonObject> _cb)
        {
            if (!_funcCollection.ContainsKey(Funcname))
            {
                if (_cb != null)
                {
                    _funcCollection.Add(Funcname, _cb);
                }
                else
                {
                    Debug.LogError("-------------------  " + Funcname + "  配置方法的回调不能为空 -------------------");
                }
            }
            else
            {
                Debug.LogError("-------------------  " + Funcname + "  配置方法已存在 -------------------");
            }
        }

        /// <summary>
        /// Looks up UnityPlayer.currentActivity on every call; the activity must define a method
        /// with this name whose parameters match args.
        /// </summary>
        public void InvokeSDKFunc(string Funcname, params object[] args)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call(Funcname, args);
            }
        }

        /// <summary>
        /// The JSON must hold a "function" string; a name with no registered callback is only
        /// logged, together with the raw message and the table size.
        /// </summary>
        public void ReceiveMessage(string json)
        {
            SimpleJson.JsonObject message = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(json);
            string funcName = message.GetString("function");
            if (_funcCollection.ContainsKey(funcName))
            {
                if (_funcCollection[funcName] != null)
                {
                    _funcCollection[funcName].Invoke(message);
                }
                else
                {
                    Debug.LogError("-------------------  该方法的回调 丢失 -------------------");
                }
            }
            else
            {
                Debug.LogError("-------------------  没有配置 该方法的回调  " + json + " Funcname " + funcName + " _funcCollection " + _funcCollection.Count + " -------------------");
            }
        }
    }
}
