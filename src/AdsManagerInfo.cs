/*
 * Bridges Unity and an Android activity for ads. Awake gets the current activity and registers a
 * listener. RequestServer posts the game, platform and version codes to a config server, copies
 * the returned switches into Const, and then calls checkInit to send the ad init command once.
 * Each outgoing request is a dictionary with a "cmd" entry, serialized to JSON and passed to the
 * activity's receiveUnityMessage. Replies come back through ExActivityListener into
 * ReceiveJavaMessage. A show call stores its callback in onRewardedSuccessful, and a close message
 * carrying the true flag runs it once and then clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;

public class AdsManagerInfo : MonoBehaviour
{
    private static AdsManagerInfo managerInfo;
    /// <summary>
    /// Set in Awake and read by ExActivityListener to route native replies to this instance.
    /// </summary>
    public static AdsManagerInfo Instance { get; set; }
    /// <summary>
    /// When false, sendToNative makes no Java call and instead fakes a successful video close, so
    /// rewards still fire without a native side.
    /// </summary>
    private bool hasAd = true;
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;
    private string command;
    private string receiveInfo;

    /// <summary>
    /// Makes the init command go out at most once; sendID also sets it, and after that checkInit
    /// sends nothing.
    /// </summary>
    private bool hasInit = false;

    /// <summary>
    /// Holds the callback for the pending ad. Video, interstitial and privacy calls replace it,
    /// banner calls append to it, and a successful close empties it.
    /// </summary>
    private event Action onRewardedSuccessful;

    void Awake()
    {
        Instance = this;
        if (hasAd)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("setListener", new ExActivityListener());
        }
    }

    public IEnumerator RequestServer()
    {
        WWWForm form = new WWWForm();
        form.AddField("gameid", Const.GAME_ID);
        form.AddField("platid", Const.PLAT_ID);
        form.AddField("versionnumber", Const.VERSION_CODE);

        WWW www = new WWW(Const.SERVER_URL, form);
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            var jsonJavaData = www.text;

            Debug.Log("===================" + jsonJavaData);

            // The body must be a JSON string whose content is itself JSON: Newtonsoft unwraps the
            // outer string and LitJson parses the inner text, and any other shape fails the string
            // cast.
            JsonData jsonObjs = JsonMapper.ToObject((string)JsonConvert.DeserializeObject(jsonJavaData));
            // Status values are read as JSON strings, so "status":"1" converts to 1 and turns ads
            // on; a missing status or any other value leaves Const.adShow unchanged.
            if (jsonObjs.ContainsKey("status") && Convert.ToInt32((string)jsonObjs["status"]) == 1)
            {
                Const.adShow = true;
                if (jsonObjs.ContainsKey("data"))
                {
                    // Re-parses the data object from its own JSON text so its entries can be
                    // looked up by key.
                    JsonData dataJsonObjs = JsonMapper.ToObject(jsonObjs["data"].ToJson());
                    if (dataJsonObjs.ContainsKey("1002"))
                    {
                        // Takes the permanent banner switch from the "1002" entry's status, using
                        // the same string-to-int rule as the top-level status.
                        Const.permanent_banner = Convert.ToInt32((string)dataJsonObjs["1002"]["status"]) == 1;
                    }
                    //是否强制退出
                    if (dataJsonObjs.ContainsKey("1011"))
                    {
                        if (Convert.ToInt32((string)dataJsonObjs["1011"]["status"]) == 1)
                        {
                            Const.forceToExit = true;
                        }
                        else
                        {
                            Const.forceToExit = false;
                        }
                    }

                    //1011：强制退出
                    //1014：控制视频广告开启的
                    if (dataJsonObjs.ContainsKey("1014"))
                    {
                        if (Convert.ToInt32((string)dataJsonObjs["1014"]["status"]) == 1)
                        {
                            Const.autoVedio=true;
                        }
                        else
                        {
                            Const.autoVedio = false;
                        }
                    }
                }
            }
        }
        else
        {
            Debug.Log(www.error);
        }
        // Reached after both a successful reply and a network error, so the native init is still
        // sent when the server could not be read, with the Const switches at their current values.
        checkInit();
    }

    void checkInit()
    {
        Debug.Log("==================================checkInit " + hasInit);
        if (!hasInit)
        {
            hasInit = true;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("cmd", Const.NATIVE_CMD_INIT_AD + "");
            // Passes the exit switch as "1" or "0"; if the request failed, it keeps its current
            // value, which is false by default.
            dic.Add("exit", Const.forceToExit ? "1" : "0");
            sendToNative(dic);
        }
    }

    /// <summary>
    /// Sends the show-more command and marks init as done, so a later checkInit will not send the
    /// init command.
    /// </summary>
    public void sendID()
    {
        print("调用sendID");
        hasInit = true;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", Const.NATIVE_CMD_SHOW_MORE + "");
        sendToNative(dic);
    }

    private void OnEnable()
    {
    }

    void Start()
    {
    }

    void Update()
    {
        Input.GetKeyDown(KeyCode.Escape);
    }

    /// <summary>
    /// Like PlayAdsVideo, this replaces any pending callback; the callback runs only if a close
    /// reply with the true flag arrives.
    /// </summary>
    public void ClickYinsi(Action onSuccessful)
    {
        this.onRewardedSuccessful = onSuccessful;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", Const.CMD_CLICK_YINSI + "");
        sendToNative(dic);
    }

    public void PlayAdsVideo(Action onSuccessful)
    {
        this.onRewardedSuccessful = onSuccessful;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", Const.CMD_SHOW_VIEDO + "");
        sendToNative(dic);
    }

    //关卡插屏
    public void AddInsertScreenAds(Action onSuccessful)
    {
        this.onRewardedSuccessful = onSuccessful;
        //播放插屏广视频告
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", Const.CMD_SHOW_INTERSTITIAL + "");
        sendToNative(dic);
    }

    public void ShowBanner(Action onSuccessful)
    {
        // Uses += unlike the video and interstitial calls, so banner callbacks pile up until the
        // next successful close runs all of them and clears them.
        onRewardedSuccessful += onSuccessful;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", Const.CMD_SHOW_BANNER + "");
        sendToNative(dic);
    }

    public void HideBanner(Action onSuccessful)
    {
        onRewardedSuccessful += onSuccessful;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", Const.CMD_HIDE_BANNER + "");
        sendToNative(dic);
    }

    private void sendToNative(Dictionary<string, string> dic)
    {
        string json;
        if (hasAd)
        {
            json = JsonConvert.SerializeObject(dic);
            Debug.Log("==================================sendToNative " + json);
            jo.Call("receiveUnityMessage", json);
        }
        else
        {
            string cmd = "";
            dic.TryGetValue("cmd", out cmd);
            // Compares against the command code as text, e.g. 6 becomes "6".
            if (cmd == Const.CMD_SHOW_VIEDO + "")
            {
                Dictionary<string, string> dics = new Dictionary<string, string>();
                dics.Add("cmd", Const.CMD_CLOSE_VIEDO + "");
                dics.Add(Const.FLAG, Const.FLAG_TRUE);
                // Feeds the faked reply straight back in, so the reward callback runs
                // synchronously inside PlayAdsVideo.
                ReceiveJavaMessage(JsonConvert.SerializeObject(dics));
            }
        }
    }

    private void ReceiveVideoReward()
    {
        if (onRewardedSuccessful != null)
        {
            onRewardedSuccessful();
        }

        // Cleared after invoking so that one close grants the reward only once; if a callback
        // throws, this line is skipped.
        onRewardedSuccessful = null;
    }

    public void ReceiveJavaMessage(string mes)
    {
        // Expects a flat object of string values, e.g. {"cmd":"8","flag":"1"}, which runs the
        // pending callback.
        var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(mes);

        if (data == null)
        {
            Debug.Log("======================ReceiveJavaMessage erro " + mes);
            return;
        }

        string cmd;
        if (data.TryGetValue("cmd", out cmd))
        {
            // int.Parse throws on a non-numeric cmd, so such a message never reaches the switch.
            int cmdID = int.Parse(cmd);
            switch (cmdID)
            {
                case Const.CMD_CLOSE_VIEDO:
                {
                    string v;
                    data.TryGetValue(Const.FLAG, out v);
                    if (v == Const.FLAG_TRUE)
                    {
                        ReceiveVideoReward();
                    }
                }
                    break;
                case Const.CMD_CLOSE_INTERSTITIAL:
                {
                    string v;
                    data.TryGetValue(Const.FLAG, out v);
                    if (v == Const.FLAG_TRUE)
                    {
                        ReceiveVideoReward();
                    }
                }
                    break;
                // All other command codes are ignored.
                default:
                    break;
            }
        }

        data.Clear();
    }
}
