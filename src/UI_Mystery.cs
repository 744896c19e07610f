/*
 * Runs a gem-paid or free/ad-paid random draw window with two draw kinds: one awards a weighted
 * reward from GameConfig.Mystery, the other creates a new student NPC. Each button handler checks
 * the draw's limits, takes payment if any, then starts a two-second animation. World time pauses
 * while the cover is up, and an Invoke-scheduled finisher grants the result. Per-day free and ad
 * counters live in PlayerPrefs under keys that embed today's date, so they restart at zero on a
 * new day. While the window is visible, Update re-runs RefreshUI on a timer so ad cooldown text
 * keeps counting down.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using static GameData;

public class UI_Mystery : MonoBehaviour
{
    /// <summary>
    /// Root of the window; every child lookup below uses paths relative to it, such as
    /// "window/btn_chou".
    /// </summary>
    public Transform thisUI;
    /// <summary>
    /// Object holding the GameLogic and UI_NpcInfo components used by the animation and finish
    /// steps.
    /// </summary>
    public Transform Game;

    public void OpenWindow()
    {
        // Data is loaded before the window is shown, so it never appears with stale labels or
        // hidden buttons.
        LoadData();
        thisUI.gameObject.SetActive(true);
    }

    public void CloseWindow()
    {
        thisUI.gameObject.SetActive(false);
        DealWithData();
    }

    private void LoadData()
    {
        // Re-enables the two paid buttons and hides the progress tip, undoing what Chou_Ani and
        // Chou2_Ani switch off. This is why both finishers call LoadData.
        thisUI.Find("window/btn_chou").gameObject.SetActive(true);
        thisUI.Find("window/btn_chou2").gameObject.SetActive(true);
        thisUI.Find("window/produce_tip").gameObject.SetActive(false);
        thisUI.Find("window/btn_chou/cost/num").GetComponent<Text>().text = GameDefine.ChouCostGem.ToString();
        thisUI.Find("window/btn_chou2/cost/num").GetComponent<Text>().text = GameDefine.ChouCostGem2.ToString();
        // Tints each cost label through GameTip.ColorCost from the gem price, so the colour can
        // reflect whether it is affordable.
        GameTip.ColorCost(GameDefine.ChouCostGem, -1L, 1, thisUI.Find("window/btn_chou/cost/num").gameObject);
        GameTip.ColorCost(GameDefine.ChouCostGem2, -1L, 1, thisUI.Find("window/btn_chou2/cost/num").gameObject);
        RefreshUI();
    }

    private void DealWithData()
    {

    }

    // 刷新UI
    public void RefreshUI()
    {
        // 广告抽按钮
        bool show_btn = false;
        bool show_btn_adtime = false;
        string text = string.Empty;

        bool show_2btn = false;
        bool show_2btn_adtime = false;
        string text2 = string.Empty;

        // When CheckCanChou_Ad(0) passes and free draws remain, the button gets the free label.
        // When they are used up, only the ad-play icon shows. Otherwise, if ad uses remain, the
        // cooldown countdown shows; with none left, the state text says the day's uses are gone.
        if (GameLogic.CheckCanChou_Ad(0))
        {
            // The key is "Free_Chou" plus today's date in yyyy-MM-dd form. A missing key reads as
            // 0, so a new day starts with no free draws used.
            string date_key = "Free_Chou" + DateTime.Today.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetInt(date_key) < GameDefine.Chou_Free_MaxCount)
                text = "免费";
            else
                show_btn = true;
        }
        else
        {
            string date_key = "AD_Chou" + DateTime.Today.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetInt(date_key) < GameDefine.Chou_Ad_MaxCount)
            {
                show_btn_adtime = true;
                thisUI.Find("window/btn_chou_ad/adcooldown/time").GetComponent<Text>().text = Base.GetCountdown(Player.Chou_Ad_Cooldown);
            }
            else
                text = "今日次数用完";
        }

        // Same decision as above for the second draw kind, using its own keys, limits and
        // cooldown.
        if (GameLogic.CheckCanChou_Ad(1))
        {
            string date_key = "Free_Chou2" + DateTime.Today.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetInt(date_key) < GameDefine.Chou2_Free_MaxCount)
                text2 = "免费";
            else
                show_2btn = true;
        }
        else
        {
            string date_key = "AD_Chou2" + DateTime.Today.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetInt(date_key) < GameDefine.Chou2_Ad_MaxCount)
            {
                show_2btn_adtime = true;
                thisUI.Find("window/btn_chou2_ad/adcooldown/time").GetComponent<Text>().text = Base.GetCountdown(Player.Chou2_Ad_Cooldown);
            }
            else
                text2 = "今日次数用完";
        }

        thisUI.Find("window/btn_chou_ad/adplay").gameObject.SetActive(show_btn);
        thisUI.Find("window/btn_chou_ad/state").GetComponent<Text>().text = text;
        thisUI.Find("window/btn_chou_ad/adcooldown").gameObject.SetActive(show_btn_adtime);

        thisUI.Find("window/btn_chou2_ad/adplay").gameObject.SetActive(show_2btn);
        thisUI.Find("window/btn_chou2_ad/state").GetComponent<Text>().text = text2;
        thisUI.Find("window/btn_chou2_ad/adcooldown").gameObject.SetActive(show_2btn_adtime);
    }

    public void Chou()
    {
        // The gem price is checked before the daily-draw check, and gems are taken only after both
        // pass.
        if (GameDefine.ChouCostGem > GameData.Player.Gem)
        {
            GameTip.SystemMsg(LanguageBase.GetString(832));
            return;
        }

        if (!GameLogic.CheckCanChou()) // 今天次数已抽完
        {
            string str = string.Format(LanguageBase.GetString(967), GameData.Player.ChouLeftTime);
            GameTip.SystemMsg(str);
            return;
        }

        GameData.SetGem(-GameDefine.ChouCostGem);

        Chou_Ani();
    }

    // 广告抽
    public void Chou_Ad()
    {
        // The free check comes first. The counter is bumped right after Chou_Ani, which only
        // schedules the reward, so it is saved before ChouFinish runs.
        string date_key = "Free_Chou" + DateTime.Today.ToString("yyyy-MM-dd");
        if (PlayerPrefs.GetInt(date_key) < GameDefine.Chou_Free_MaxCount)
        {
            Chou_Ani();
            PlayerPrefs.SetInt(date_key, PlayerPrefs.GetInt(date_key) + 1);
            return;
        }

        if (GameLogic.CheckCanChou_Ad(0))
        {
            // Hands off to the ad component with this draw's ad type. No reward is granted here.
            GameObject.Find("Pay").GetComponent<AndroidPay>().ViewAd(Settings.Index_AdType_Chou);
        }
        else
        {
            string date_key_ad = "AD_Chou" + DateTime.Today.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetInt(date_key_ad) < GameDefine.Chou_Ad_MaxCount)
            {
                // With ad uses left but CheckCanChou_Ad failing, only a positive cooldown produces
                // a message. Otherwise the tap does nothing.
                if (GameData.Player.Chou_Ad_Cooldown > 0)
                {
                    string str = string.Format(LanguageBase.GetString(967), GameData.Player.Chou_Ad_Cooldown);
                    GameTip.SystemMsg(str);
                }
            }
            else
            {
                GameTip.SystemMsg("今日免费次数已用完");
            }
        }
    }

    public void Chou_Ani()
    {
        // Pauses world time for the animation. ChouFinish resumes it, so both must keep running as
        // a pair.
        GameLogic.WorldTimePause();

        thisUI.Find("window/btn_chou").gameObject.SetActive(false);
        thisUI.Find("window/btn_chou2").gameObject.SetActive(false);
        thisUI.Find("window/produce_tip").gameObject.SetActive(true);

        float delay = 2f;
        Game.GetComponent<GameLogic>().ShowUICover(delay);
        GameObject.Find("Canvas/UI/ui_ani/chou_ani").SetActive(true);

        // Invoke resolves the method by its name string, so renaming ChouFinish breaks this
        // silently.
        Invoke("ChouFinish", delay);
    }

    public void ChouFinish()
    {
        GameObject.Find("Canvas/UI/ui_ani/chou_ani").SetActive(false);

        // Resets the draw timer to the full GameDefine.ChouTime after every draw of this kind.
        GameData.Player.ChouLeftTime = GameDefine.ChouTime;

        // Picks an index by the Weight table. An index outside the Type array shows an error and
        // returns early, so world time stays paused.
        int index = Base.GetRandIndexByWeight(GameConfig.Mystery.Weight);
        if (index < 0 || index > GameConfig.Mystery.Type.Length - 1)
        {
            GameTip.SystemMsg("出错了");
            return;
        }
        int type = GameConfig.Mystery.Type[index];
        // Type 0 awards item Param01 with amount Param02. Type 2 sends -2 as the item entry with
        // Param01. Any other type grants nothing but still reloads the UI.
        if (type == 0)
        {
            var item = new List<int[]>();
            item.Add(new int[] { GameConfig.Mystery.Param01[index], GameConfig.Mystery.Param02[index] });

            ItemManager.GetReward(item);
        }
        else if (type == 2)
        {
            var item = new List<int[]>();
            item.Add(new int[] { -2, GameConfig.Mystery.Param01[index] });

            ItemManager.GetReward(item);
        }

        LoadData();
        RefreshUI();
        GameLogic.CheckCanChou();
        GameLogic.WorldTimeContinue();
    }

    public void Chou2()
    {
        if (GameDefine.ChouCostGem2 > GameData.Player.Gem)
        {
            GameTip.SystemMsg(LanguageBase.GetString(832));
            return;
        }

        // Two caps are checked in order: the global GameDefine.MaxStudentNum first, then the
        // player's own MaxStudentNum.
        int num = GameData.GetStudentNum();
        if (num >= GameDefine.MaxStudentNum)
        {
            GameTip.SystemTip_Normal(LanguageBase.GetString(966));
            return;
        }

        if (GameData.Player.MaxStudentNum <= num)
        {
            GameTip.SystemMsg(LanguageBase.GetString(758));
            return;
        }

        GameData.SetGem(-GameDefine.ChouCostGem2);

        Chou2_Ani();
    }

    // 广告抽2
    public void Chou2_Ad()
    {
        // Student caps are checked before any free or ad use, so a full roster never spends a free
        // draw.
        int num = GameData.GetStudentNum();
        if (num >= GameDefine.MaxStudentNum)
        {
            GameTip.SystemTip_Normal(LanguageBase.GetString(966));
            return;
        }

        if (GameData.Player.MaxStudentNum <= num)
        {
            GameTip.SystemMsg(LanguageBase.GetString(758));
            return;
        }

        string date_key = "Free_Chou2" + DateTime.Today.ToString("yyyy-MM-dd");
        if (PlayerPrefs.GetInt(date_key) < GameDefine.Chou2_Free_MaxCount)
        {
            Chou2_Ani();
            PlayerPrefs.SetInt(date_key, PlayerPrefs.GetInt(date_key) + 1);
            return;
        }

        if (GameLogic.CheckCanChou_Ad(1))
        {
            GameObject.Find("Pay").GetComponent<AndroidPay>().ViewAd(Settings.Index_AdType_Chou2);
        }
        else
        {
            string date_key_ad = "AD_Chou2" + DateTime.Today.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetInt(date_key_ad) < GameDefine.Chou2_Ad_MaxCount)
            {
                if (GameData.Player.Chou2_Ad_Cooldown > 0)
                {
                    string str = string.Format(LanguageBase.GetString(968), GameData.Player.Chou2_Ad_Cooldown);
                    GameTip.SystemMsg(str);
                }
            }
            else
            {
                GameTip.SystemMsg("今日免费次数已用完");
            }
        }
    }

    public void Chou2_Ani()
    {
        GameLogic.WorldTimePause();

        thisUI.Find("window/btn_chou").gameObject.SetActive(false);
        thisUI.Find("window/btn_chou2").gameObject.SetActive(false);
        thisUI.Find("window/produce_tip").gameObject.SetActive(true);

        float delay = 2f;
        Game.GetComponent<GameLogic>().ShowUICover(delay);
        GameObject.Find("Canvas/UI/ui_ani/chou_ani2").SetActive(true);

        // Name-based like the first draw; it must match ChouFinish2 exactly.
        Invoke("ChouFinish2", delay);
    }

    public void ChouFinish2()
    {
        GameObject.Find("Canvas/UI/ui_ani/chou_ani2").SetActive(false);

        GameData.Player.ChouLeftTime = GameDefine.ChouTime;

        // 获得一个学员
        int id = NpcManager.CreateNpc(3, 0, 0);
        Game.GetComponent<UI_NpcInfo>().OpenWindow2(id);
        GameTip.SystemTip(LanguageBase.GetString(965));

        LoadData();
        RefreshUI();
        GameLogic.CheckCanChou();
        GameLogic.WorldTimeContinue();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    float timekeeping = 0f;
    /// <summary>
    /// Skips all work while hidden. While shown, it accumulates frame time and refreshes once per
    /// GameDefine.perWorldTime. For example, with a value of 1, about sixty frames at 60 fps pass
    /// between refreshes.
    /// </summary>
    void Update()
    {
        if (!this.thisUI.gameObject.activeSelf)
            return;

        timekeeping += Time.deltaTime;
        if (timekeeping >= GameDefine.perWorldTime)
        {
            // Resets to zero rather than subtracting, so the leftover fraction of a frame is
            // dropped each cycle.
            timekeeping = 0;

            RefreshUI();
        }
    }
}
