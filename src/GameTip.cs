/*
 * Shows system messages and tips, colours costs and item backgrounds, and shortens large money
 * numbers. Each message goes into a Text under Canvas/tip, which is then switched on. Colours are
 * chosen from the player's current Gem or Money, or from the item's quality index in GameConfig.
 */
using UnityEngine;
using UnityEngine.UI;

// 提示与颜色
public class GameTip
{
    //品质颜色：白绿蓝紫金
    static Color[] qualityColors = { Color.white, new Color(0.2f, 0.8f, 0.2f), new Color(0.2f, 0.5f, 1f), new Color(0.7f, 0.3f, 0.9f), new Color(1f, 0.75f, 0.2f) };

    public static void SystemMsg(string msg)
    {
        Show("msg", msg);
    }

    public static void SystemTip(string msg)
    {
        Show("tip", msg);
    }

    public static void SystemTip_Normal(string msg)
    {
        Show("tip_normal", msg);
    }

    //提示被隐藏后也要找到，从父物体查找
    static void Show(string path, string msg)
    {
        GameObject tip = GameObject.Find("Canvas/tip").transform.Find(path).gameObject;
        tip.GetComponent<Text>().text = msg;
        tip.SetActive(true);
    }

    //消耗不足时显示红色。have < 0：玩家自己的仙晶（type 1）或仙石
    public static void ColorCost(long cost, long have, int type, GameObject obj)
    {
        if (have < 0)
        {
            // A negative have means the caller passed no amount, so type 1 compares against the
            // player's Gem and any other type against Money.
            have = type == 1 ? GameData.Player.Gem : GameData.Player.Money;
        }
        obj.GetComponent<Text>().color = cost > have ? Color.red : Color.white;
    }

    //按品质显示背景色，仙晶、仙石为最高品质
    public static void ColorItemBack(int item, GameObject obj)
    {
        // A negative item takes the last colour in the table, gold. Any other item indexes the
        // table by its configured quality, so that quality must lie between 0 and 4.
        obj.GetComponent<Image>().color = qualityColors[item < 0 ? qualityColors.Length - 1 : GameConfig.Item.Quality[item]];
    }

    public static string GetPopularMoneyNumber(string number)
    {
        // For example, "123456789" gives 1.23亿 and "25000" gives 2.5万. Anything below 10000 comes
        // back as the same string.
        long num = long.Parse(number);
        if (num >= 100000000)
        {
            return (num / 100000000d).ToString("0.##") + "亿";
        }
        if (num >= 10000)
        {
            return (num / 10000d).ToString("0.##") + "万";
        }
        return number;
    }
}
