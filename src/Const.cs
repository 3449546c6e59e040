/*
 * Holds the shared constants and switches for the ad bridge. These are the numeric command codes
 * and flag strings exchanged as JSON between Unity and Android, the request fields for the config
 * server, and static flags that AdsManagerInfo.RequestServer overwrites from the server reply.
 */
using UnityEngine;

public class Const : MonoBehaviour
{
    //android 跟 unity 通讯的 命令
    public const int NATIVE_CMD_INIT = 1; //初始化
    public const int NATIVE_CMD_INIT_AD = 2; //初始化
    public const int NATIVE_CMD_HIDE_COVER = 3; //隐藏启动页
    public const int NATIVE_CMD_VIBRATE = 4; //震动
    public const int NATIVE_CMD_SHOW_MORE = 5; //打开应用推荐
    public const int CMD_SHOW_VIEDO = 6; //显示激励视屏
    public const int CMD_SHOW_INTERSTITIAL = 7; //显示插屏广告
    public const int CMD_CLOSE_VIEDO = 8; //关闭激励视频
    public const int CMD_CLOSE_INTERSTITIAL = 9; //关闭插屏
    public const int CMD_SHOW_BANNER = 10; //展示banner
    public const int CMD_HIDE_BANNER = 11; //隐藏banner
    public const int CMD_CLICK_YINSI = 20; //点击隐私

    //广告的回调
    public const string FLAG = "flag";
    //true
    public const string FLAG_TRUE = "1";
    //false
    public const string FLAG_FALSE = "0";

    public const int GAME_ID = 1019;
    public const int PLAT_ID = 1117;
    public const int VERSION_CODE = 1100;
    public const string SERVER_URL = "https://game.server.example/s/SwitchingState.aspx";
    /// <summary>
    /// AdsManagerInfo sets it to true when the server status is 1 and never sets it back.
    /// </summary>
    public static bool adShow = false; //是否开启广告
    public static bool permanent_banner = false; //永久banner
    public static bool inference_status = false; //插屏广告
    public static bool little_native_ad = false; //关卡下小原生
    public static bool box_status = false; //盒子按钮
    public static bool table_screen = false; //开关插屏
    public static int table_screen_rate = 50; //命中概率
    public static int interstitialRate = 0; //屏蔽入口
    public static int notchHeight = 0; //刘海高度
    public static bool forceToExit = false;

    public static bool excludeForce = true;
    //开启视频自动弹出
    public static bool autoVedio = false;
}
