/*
 * Receives messages from the Android activity through a Java proxy and hands each one to the
 * current AdsManagerInfo.
 */
using UnityEngine;

public class ExActivityListener : AndroidJavaProxy
{
    public ExActivityListener() : base("com.quaterel.jfxd.ExActivityListener")
    {
    }

    public void sendToUnity(string ss)
    {
        Debug.Log("==============" + ss);
        AdsManagerInfo.Instance.ReceiveJavaMessage(ss);
    }
}
