/*
 * Exercises the mystery window, which draws rewards and recruits disciples for gems, for a daily
 * free use, or by watching a video ad. Each test opens the window through a Game command and sets
 * gems, cooldowns or PlayerPrefs counters keyed by `Today`. It then waits in world time and checks
 * the UI objects under `Window` along with the player data. Refusals are read back from `Msg`, and
 * success from the reward or NPC info windows after roughly two seconds of animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MysteryTests : GameTest
{
    const string Window = "Canvas/UI/UI_Mystery/window/";

    [Fact]
    public void TheWindowShowsCostsAndEachAdButtonsState()
    {
        GameData.SetGem(150);
        Run("Game UI_Mystery.OpenWindow");
        // Both ad buttons start in their free state because no daily counter has been set.
        Assert.Equal(("100", "300", "免费", "免费"), (Text(Window + "btn_chou/cost/num"), Text(Window + "btn_chou2/cost/num"), Text(Window + "btn_chou_ad/state"), Text(Window + "btn_chou2_ad/state")));
        // With 150 gems the 100-gem draw can be afforded, so its cost shows white, while the
        // 300-gem recruit shows red.
        Assert.Equal((Color.white, Color.red), (GameObject.Find(Window + "btn_chou/cost/num").GetComponent<Text>().color, GameObject.Find(Window + "btn_chou2/cost/num").GetComponent<Text>().color));

        PlayerPrefs.SetInt("Free_Chou" + Today, 1);
        GameData.Player.Chou2_Ad_Cooldown = 125;
        PlayerPrefs.SetInt("AD_Chou2" + Today, 1);
        Run("wait 1");
        // Once today's free draw is used, the first ad button shows its play icon and an empty
        // state text.
        Assert.Equal((true, ""), (Shown(Window + "btn_chou_ad/adplay"), Text(Window + "btn_chou_ad/state")));
        Assert.False(Shown(Window + "btn_chou2_ad/adplay"));
        // A 125-second cooldown reads 00:02:05, but a tick may already have passed, so only the
        // prefix is compared.
        Assert.StartsWith("00:02:0", Text(Window + "btn_chou2_ad/adcooldown/time"));

        PlayerPrefs.SetInt("AD_Chou2" + Today, GameDefine.Chou2_Ad_MaxCount);
        Run("wait 1");
        // At the daily maximum the cooldown display is hidden and the state text changes to the
        // limit message.
        Assert.Equal((false, "今日次数用完"), (Shown(Window + "btn_chou2_ad/adcooldown"), Text(Window + "btn_chou2_ad/state")));
    }

    [Fact]
    public void ChouTakesTheGemsAndDrawsARewardTwoSecondsLater()
    {
        Run("Game UI_Mystery.OpenWindow", "Game UI_Mystery.Chou");
        // With no gems the draw is refused with a message and nothing is animated.
        Assert.Equal("仙晶不足", Msg);

        GameData.SetGem(500);
        Run("Game UI_Mystery.Chou", "wait 1.5");
        Assert.Equal(400, GameData.Player.Gem);
        // Halfway through, 100 of the 500 gems are already taken and the animation and input cover
        // are up, but no reward is shown yet.
        Assert.True(Shown(Window + "produce_tip") && Shown("Canvas/UI/ui_ani/chou_ani") && Shown("Canvas/UI/ui_cover"));
        Assert.False(Shown("Canvas/UI/UI_Reward"));

        Run("wait 1");
        Assert.True(Shown("Canvas/UI/UI_Reward") && Shown(Window + "btn_chou"));
        Assert.False(Shown("Canvas/UI/ui_ani/chou_ani") || Shown("Canvas/UI/ui_cover"));
        // A draw may pay out items or money, so either kind of gain counts.
        Assert.True(GameData.Item.Sum() > 0 || GameData.Player.Money > 0);

        Run("Game UI_Mystery.Chou");
        Assert.Equal($"冷却中，{GameData.Player.ChouLeftTime}秒后可再次抽取", Msg);
        // A second draw during the cooldown is refused and the gem total stays at 400.
        Assert.Equal(400, GameData.Player.Gem);
    }

    [Fact]
    public void ChouAdUsesTodaysFreeDrawThenAnAdThenRefuses()
    {
        Run("Game UI_Mystery.OpenWindow", "Game UI_Mystery.Chou_Ad", "wait 2.5");
        Assert.Equal(1, PlayerPrefs.GetInt("Free_Chou" + Today));
        Assert.True(Shown("Canvas/UI/UI_Reward"));
        // The first use is the free daily draw, so no video ad is requested.
        Assert.DoesNotContain("ShowVideoAd", output.ToString());

        Run("Game UI_Mystery.Chou_Ad", "wait 2.5", "Game UI_Mystery.Chou_Ad");
        Assert.Contains("Android ShowVideoAd(Chou, VIDEO_AD_1)", output.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("AD_Chou" + Today));
        // The second use plays an ad and bumps the daily counter, and the third falls inside the
        // ad cooldown.
        Assert.Equal($"冷却中，{GameData.Player.Chou_Ad_Cooldown}秒后可再次抽取", Msg);

        PlayerPrefs.SetInt("AD_Chou" + Today, GameDefine.Chou_Ad_MaxCount);
        Run("Game UI_Mystery.Chou_Ad");
        Assert.Equal("今日免费次数已用完", Msg);
    }

    [Fact]
    public void Chou2RecruitsADiscipleWithinTheSectsLimits()
    {
        Run("Game UI_Mystery.OpenWindow", "Game UI_Mystery.Chou2");
        Assert.Equal("仙晶不足", Msg);

        GameData.SetGem(1000);
        GameData.Player.MaxStudentNum = 1;
        // 1000 gems minus the 300 recruit cost leaves 700, and the new disciple's info window
        // opens.
        Run("Game UI_Mystery.Chou2", "wait 2.5");
        Assert.Equal(700, GameData.Player.Gem);
        Assert.Equal((GameData.Npc.Name.Single(), "获得一名新弟子"), (Text("Canvas/UI/UI_NpcInfo/window/name"), Tip));

        Run("Game UI_Mystery.Chou2");
        // With a sect limit of 1, the second recruit hits the sect-size check.
        Assert.Equal("门派弟子已满，请先提升门派规模", Msg);

        GameData.Player.MaxStudentNum = 100;
        while (GameData.GetStudentNum() < GameDefine.MaxStudentNum) NpcManager.CreateNpc(0, 0);
        Run("Game UI_Mystery.Chou2", "Game UI_Mystery.Chou2_Ad");
        Assert.Equal("弟子数量已达上限", Text("Canvas/tip/tip_normal"));
        // Both the paid and ad routes are refused at the cap without spending gems.
        Assert.Equal(700, GameData.Player.Gem);
    }

    [Fact]
    public void Chou2AdUsesTodaysFreeDrawThenAnAd()
    {
        Run("Game UI_Mystery.OpenWindow", "Game UI_Mystery.Chou2_Ad", "wait 2.5", "Game UI_Mystery.Chou2_Ad", "wait 2.5", "Game UI_Mystery.Chou2_Ad");
        // The free recruit and the ad recruit each add one disciple; the third call is refused by
        // the cooldown.
        Assert.Equal(2, GameData.Npc.Name.Count);
        Assert.Contains("Android ShowVideoAd(Chou2, VIDEO_AD_1)", output.ToString());
        Assert.Equal($"冷却中，{GameData.Player.Chou2_Ad_Cooldown}秒后可再次招募", Msg);
    }

    [Fact]
    public void CooldownsCountDownByWorldTimeUntilTheAdButtonComesBack()
    {
        PlayerPrefs.SetInt("Free_Chou2" + Today, 1);
        GameData.Player.Chou2_Ad_Cooldown = 3;
        GameData.Player.ChouLeftTime = 3;
        Run("Game UI_Mystery.OpenWindow");
        Assert.True(Shown(Window + "btn_chou2_ad/adcooldown"));

        GameLogic.WorldTimePause();
        Run("wait 5");
        // While world time is paused, neither 3-second countdown moves.
        Assert.Equal((3, 3), (GameData.Player.Chou2_Ad_Cooldown, GameData.Player.ChouLeftTime));

        GameLogic.WorldTimeContinue();
        Run("wait 4");
        // After resuming, both countdowns reach 0 within 4 seconds and the ad button replaces the
        // cooldown display.
        Assert.Equal((0, 0), (GameData.Player.Chou2_Ad_Cooldown, GameData.Player.ChouLeftTime));
        Assert.True(Shown(Window + "btn_chou2_ad/adplay"));
        Assert.False(Shown(Window + "btn_chou2_ad/adcooldown"));
    }
}
