// Stand-in for the Android side: Unity's AndroidJavaClass/AndroidJavaObject/AndroidJavaProxy and the game's activity
// (com.unity3d.player.UnityPlayer.currentActivity). The activity keeps the listener set with setListener, prints each
// command it receives, and answers an ad request (rewarded video, interstitial) on a later frame through the
// listener's sendToUnity with the close command and the flag of ANDROID_AD_FLAG (default 1).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public virtual void Call(string methodName, params object[] args) => Console.WriteLine("[android] " + methodName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidActivity activity = new AndroidActivity();
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)activity;
            return default(T);
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        // As Unity does: a call from the Java side runs the proxy's public method of that name.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName).Invoke(this, args);
            return null;
        }
    }

    class AndroidActivity : AndroidJavaObject
    {
        AndroidJavaProxy listener;

        public override void Call(string methodName, params object[] args)
        {
            if (methodName == "setListener") { listener = (AndroidJavaProxy)args[0]; return; }
            Console.WriteLine("[android] " + methodName + " " + args[0]);
            if (methodName != "receiveUnityMessage") return;
            var message = JsonSerializer.Deserialize<Dictionary<string, string>>((string)args[0]);
            string close = message["cmd"] == "6" ? "8" : message["cmd"] == "7" ? "9" : null;
            if (close == null) return;
            string flag = Environment.GetEnvironmentVariable("ANDROID_AD_FLAG");
            string reply = JsonSerializer.Serialize(new Dictionary<string, string> { { "cmd", close }, { "flag", string.IsNullOrEmpty(flag) ? "1" : flag } });
            AndroidJavaProxy to = listener;
            EngineHost.NextFrame(() => to.Invoke("sendToUnity", new object[] { reply }));
        }
    }
}
