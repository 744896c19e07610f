/*
 * MonoBehaviour that drives the world clock and holds static utilities: UI mask toggles, time and
 * hash helpers, draw checks and purchase lookups. Update ticks the draw cooldowns in GameData once
 * per world second, except while paused through the static flag set by WorldTimePause and
 * WorldTimeContinue.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class GameLogic : MonoBehaviour
{
    //图标：美术资源缺失，均为空白占位
    public static Sprite[] Icons = Enumerable.Range(0, GameConfig.Item.IconId.Length + 2).Select(i => new Sprite { name = "icon" + i }).ToArray();

    static bool worldTimePaused;
    float timekeeping;

    public void CloseBuyMask()
    {
        GameObject.Find("Canvas/UI/buy_mask").SetActive(false);
    }

    //遮罩，防止操作
    public void ShowUICover(float seconds)
    {
        GameObject.Find("Canvas/UI/ui_cover").SetActive(true);
        // Invoke finds the method by its name, so renaming HideUICover stops the cover from being
        // hidden.
        Invoke("HideUICover", seconds);
    }

    void HideUICover()
    {
        GameObject.Find("Canvas/UI/ui_cover").SetActive(false);
    }

    //距time过去的秒数
    public static long GetRealTimeLong(string time)
    {
        // Parses with the current culture and compares against local time; a time in the future
        // gives a negative count.
        return (long)(DateTime.Now - DateTime.Parse(time)).TotalSeconds;
    }

    public static string Md5Sum(string text)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLower();
    }

    //\uXXXX转字符
    public static string Unicode2String(string source)
    {
        return Regex.Replace(source, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
    }

    public static bool CheckCanChou()
    {
        return GameData.Player.ChouLeftTime <= 0;
    }

    //广告抽：冷却结束且今日广告次数未用完
    public static bool CheckCanChou_Ad(int index)
    {
        if (index == 0)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so each new date's counter starts at
            // zero.
            return GameData.Player.Chou_Ad_Cooldown <= 0 && PlayerPrefs.GetInt("AD_Chou" + DateTime.Today.ToString("yyyy-MM-dd")) < GameDefine.Chou_Ad_MaxCount;
        }
        return GameData.Player.Chou2_Ad_Cooldown <= 0 && PlayerPrefs.GetInt("AD_Chou2" + DateTime.Today.ToString("yyyy-MM-dd")) < GameDefine.Chou2_Ad_MaxCount;
    }

    public static void WorldTimePause()
    {
        worldTimePaused = true;
    }

    public static void WorldTimeContinue()
    {
        worldTimePaused = false;
    }

    public static bool IsGoodBought(int id)
    {
        return PlayerPrefs.GetString("DEA" + GameConfig.Pay.IAPID[id]) == "buy";
    }

    void Update()
    {
        if (worldTimePaused)
        {
            return;
        }
        timekeeping += Time.deltaTime;
        if (timekeeping >= GameDefine.perWorldTime)
        {
            // Resets to zero instead of subtracting, so any time past one second is dropped and at
            // most one tick happens per frame.
            timekeeping = 0;
            GameData.Player.ChouLeftTime = Math.Max(0, GameData.Player.ChouLeftTime - 1);
            GameData.Player.Chou_Ad_Cooldown = Math.Max(0, GameData.Player.Chou_Ad_Cooldown - 1);
            GameData.Player.Chou2_Ad_Cooldown = Math.Max(0, GameData.Player.Chou2_Ad_Cooldown - 1);
        }
    }
}
