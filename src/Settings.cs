/*
 * Holds the ad type names, the ad-reward flag and the review state; each review check counts as
 * set only when its PlayerPrefs string equals "yes".
 */
using UnityEngine;

public class Settings
{
    //广告类型
    public const string Index_AdType_Normal = "Normal";
    public const string Index_AdType_Skill = "Skill";
    public const string Index_AdType_Manage = "Manage";
    public const string Index_AdType_Zhen = "Zhen";
    public const string Index_AdType_Chou = "Chou";
    public const string Index_AdType_Chou2 = "Chou2";

    /// <summary>
    /// UI_Award.RefreshUI reads this flag to decide whether claiming is allowed.
    /// </summary>
    public static int viewAD_Award;//1：看完广告，可领奖励
    public static string CurAdType = string.Empty;

    public static void RefreshADAwardUI()
    {
        GameObject.Find("Game").GetComponent<UI_Award>().RefreshUI();
    }

    public static bool IsPlayerReview()
    {
        return PlayerPrefs.GetString("PlayerReview") == "yes";
    }

    public static bool IsPlayerGetReviewAward()
    {
        return PlayerPrefs.GetString("PlayerGetReviewAward") == "yes";
    }
}
