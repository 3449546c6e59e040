/*
 * Provides UI text in Chinese or English from two fixed lookup tables, which the single eagerly
 * created instance fills in its constructor. Lookups pick the table by isCn and return a marker
 * string when a key is missing instead of throwing. There is no fallback to the other language.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lang
{
    /// <summary>
    /// Created by the static initializer, so both tables are filled before the first Instance()
    /// call returns.
    /// </summary>
    private static Lang _instance = new Lang();

    private Lang()
    {
        init();
    }

    public static Lang Instance()
    {
        return _instance;
    }

    private Dictionary<string, string> cn = new Dictionary<string, string>();
    private Dictionary<string, string> eng = new Dictionary<string, string>();
    /// <summary>
    /// Nothing here changes it, so every lookup uses the Chinese table.
    /// </summary>
    private bool isCn = true;

    /// <summary>
    /// Uses Add, so calling init again on the filled tables throws on the first duplicate key; both
    /// tables use the same set of keys.
    /// </summary>
    public void init()
    {
        cn.Add("TAP TO PLAY", "点击开始");
        cn.Add("BALL", "球");
        cn.Add("TAP TO CONTINUE", "点击屏幕继续");
        cn.Add("CONTINUE", "继续");
        cn.Add("Level", "关卡");
        cn.Add("\nPassed!", "\n通过了！");
        cn.Add("COMPLETE!", "完成！");
        cn.Add("NO THANKS", "不了谢谢");
        cn.Add("SECOND CHANCE", "第二次机会");
        cn.Add("BEST", "最佳");
        cn.Add("INVERTED CONTROLS", "倒置控制");
        cn.Add("REGULAR CONTROLS", "常规控制");
        cn.Add("TUTORIAL", "教程");
        cn.Add("OKAY", "好的");
        cn.Add("FAIL", "失败");
        cn.Add("EQUIP", "装备");
        cn.Add("FOLLOW", "关注");
        // Numeric keys are stored as strings so getWord(int) can find them, e.g. getWord(2) looks
        // up "2".
        cn.Add("1", "在Instagram上关注我们");
        cn.Add("2", "玩3场游戏");
        cn.Add("3", "玩50场游戏");
        cn.Add("4", "玩250场游戏");
        cn.Add("5", "玩500场游戏");
        cn.Add("6", "得分500分以上");
        cn.Add("7", "得分1000分以上");
        cn.Add("8", "得分5000分以上");
        cn.Add("9", "连续玩两天");
        cn.Add("10", "连续玩5天");
        cn.Add("11", "连续玩10天");
        cn.Add("12", "通过5关");
        cn.Add("13", "通过25关");
        cn.Add("14", "通过50关");
        cn.Add("15", "使用5次继续");
        cn.Add("16", "使用10次继续");
        cn.Add("17", "使用25次继续");


        eng.Add("TAP TO PLAY", "TAP TO PLAY");
        eng.Add("BALL", "BALL");
        eng.Add("TAP TO CONTINUE", "TAP TO CONTINUE");
        eng.Add("CONTINUE", "CONTINUE");
        eng.Add("Level", "Level");
        eng.Add("\nPassed!", "\nPassed！");
        eng.Add("COMPLETE!", "COMPLETE!");
        eng.Add("NO THANKS", "NO THANKS");
        eng.Add("SECOND CHANCE", "SECOND CHANCE");
        eng.Add("BEST", "BEST");
        eng.Add("INVERTED CONTROLS", "INVERTED CONTROLS");
        eng.Add("REGULAR CONTROLS", "REGULAR CONTROLS");
        eng.Add("TUTORIAL", "TUTORIAL");
        eng.Add("OKAY", "OKAY");
        eng.Add("FAIL", "FAIL");
        eng.Add("EQUIP", "Equip");
        eng.Add("FOLLOW", "Follow");
        eng.Add("1", "Follow us on instagram");
        eng.Add("2", "Play 3 games");
        eng.Add("3", "Play 50 games");
        eng.Add("4", "Play 250 games");
        eng.Add("5", "Play 500 games");
        eng.Add("6", "Score 500 or more");
        eng.Add("7", "Score 1000 or more");
        eng.Add("8", "Score 5000 or more");
        eng.Add("9", "Play 2 days in a row");
        eng.Add("10", "Play 5 days in a row");
        eng.Add("11", "Play 10 days in a row");
        eng.Add("12", "Pass 5 levels");
        eng.Add("13", "Pass 25 levels");
        eng.Add("14", "Pass 50 levels");
        eng.Add("15", "Use 5 continues");
        eng.Add("16", "Use 10 continues");
        eng.Add("17", "Use 25 continues");
    }

    /// <summary>
    /// Converts the number to text, e.g. 12 becomes "12" and returns the pass-5-levels goal; any
    /// number outside 1 to 17 returns "404".
    /// </summary>
    public string getWord(int key)
    {
        string k = key.ToString();
        if (isCn)
        {
            if (cn.ContainsKey(k))
                return cn[k];
        }
        else
        {
            if (eng.ContainsKey(k))
                return eng[k];
        }
        return "404";
    }

    /// <summary>
    /// Keys are case-sensitive, so "Level" matches but "LEVEL" returns "404Nofund".
    /// </summary>
    public string getWord(string key)
    {
        if (isCn)
        {
            if (cn.ContainsKey(key))
                return cn[key];
        }
        else
        {
            if (eng.ContainsKey(key))
                return eng[key];
        }
        return "404Nofund";
    }
}
