/*
 * Tests the ad, exchange-code, gift-code, review and back-key flows by sending commands to the Pay
 * and Game objects and reading texts, saved data and PlayerPrefs afterwards. The Android stub
 * answers every SDK call, and one test runs a local HTTP listener as the code server. Each step's
 * expected message or tip is checked right after its command.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

public class AdAndCodeTests : GameTest
{
    [Fact]
    public void TheNormalAdWaitsForTheAwardTimeThenOffersTheAward()
    {
        Settings.viewAD_Award = 0;
        // With the last award 100 seconds ago, the expected tip counts 500 seconds left and no ad
        // call is made.
        GameData.Player.ADAward_Time = DateTime.Now.AddSeconds(-100).ToString();
        Run("Pay ViewAd Normal");
        Assert.Equal("500秒后可再次领取", Msg);
        Assert.DoesNotContain("ShowVideoAd", output.ToString());

        // An empty time lets the ad play. The stub answers ViewAdSuccess, which shows the award
        // button.
        GameData.Player.ADAward_Time = string.Empty;
        Run("Pay ViewAd Normal");
        Assert.Contains("Android ShowVideoAd(Normal, VIDEO_AD_1)", output.ToString());
        Assert.Equal(1, Settings.viewAD_Award);
        Assert.True(GameObject.Find("Canvas/UI/UI_Award/window/btn_getaward").activeSelf);

        // The failure and not-loaded callbacks each put their own message in the msg tip.
        Run("Pay ViewAdFaild 无可用广告");
        Assert.Equal("无可用广告", Msg);
        Run("Pay AdNotLoaded");
        Assert.Equal("广告正在加载，请稍后再试", Msg);
    }

    [Fact]
    public void StudyPolicyAndFormationAdsCutTheWaitOnce()
    {
        GameData.Skill.StudyAffairsId = 1;
        GameData.Skill.StudyLevel[1] = 2;
        GameData.Skill.StudyAffairsLeftTime = 1000;
        GameData.Management.StudyPolicyId = 0;
        GameData.Management.StudyPolicyLeftTime = 300;
        GameData.Schools.ZhenState[0] = 1;
        GameData.Schools.ZhenLevel[0] = 1;
        GameData.Player.ZhenUpgrade_LeftTime = 1800;
        // Each ad type is viewed twice, but only the first cut counts: 1000 to 700, 300 to 225 and
        // 1800 to 1350. The texts read these as 00:11:40, 00:03:45 and 00:22:30.
        Run("Pay ViewAd Skill", "Pay ViewAd Skill", "Pay ViewAd Manage", "Pay ViewAd Manage", "Pay ViewAd Zhen", "Pay ViewAd Zhen");

        Assert.Equal((700f, 225f, 1350f), (GameData.Skill.StudyAffairsLeftTime, GameData.Management.StudyPolicyLeftTime, GameData.Player.ZhenUpgrade_LeftTime));
        Assert.Equal(new[] { 1, 1, 1 }, GameData.Player.AdViewMark);
        Assert.Equal(("00:11:40", "00:03:45", "00:22:30"), (Text("Canvas/UI/UI_Skill/window/study/time"), Text("Canvas/UI/UI_Management/window/study/time"), Text("Canvas/UI/UI_Department/window/zhen/upgrade/time")));
        Assert.Equal("等待时间已缩短", Msg);
    }

    [Fact]
    public void DrawAdsDrawWithinTodaysCount()
    {
        // Today's Chou2 count is already at the maximum, so only the Chou ad draws and the Chou2
        // cooldown stays 0.
        PlayerPrefs.SetInt("AD_Chou2" + Today, GameDefine.Chou2_Ad_MaxCount);
        Run("Game UI_Mystery.OpenWindow", "Pay ViewAd Chou", "Pay ViewAd Chou2", "wait 2.5");
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("AD_Chou" + Today), GameData.Player.Chou2_Ad_Cooldown));
        // The range allows one second of the cooldown to have passed during the frames.
        Assert.InRange(GameData.Player.Chou_Ad_Cooldown, GameDefine.Chou_Ad_Cooldown - 1, GameDefine.Chou_Ad_Cooldown);
        Assert.True(Shown("Canvas/UI/UI_Reward"));
        Assert.Empty(GameData.Npc.Name);
    }

    [Fact]
    public void SdkExchangeCodesAskTheSdkAndShowItsErrors()
    {
        // With the code field empty, no exchange call reaches the SDK.
        Run("Pay Exchange Canvas/code");
        Assert.DoesNotContain("Android exchange", output.ToString());
        // The stub answers every exchange with code "2", shown as the message below.
        Run("set Canvas/code X1", "Pay Exchange Canvas/code");
        Assert.Contains("Android exchange(X1)", output.ToString());
        Assert.Equal("无效兑换码", Msg);

        // Select is lazy, so Assert.Equal runs each command as it enumerates, and every message is
        // read right after its own failure.
        var texts = new[] { "3", "4", "9" }.Select(code => { Run("Pay ExchangeFaild " + code); return Msg; });
        Assert.Equal(new[] { "您已经使用过兑换码", "该玩家已在同一批次里兑换过", "兑换出错" }, texts);
    }

    [Fact]
    public void SdkExchangeSuccessGrantsEachEntry()
    {
        // One exchange carrying five entries is expected to grant money, gems, the recharge count,
        // good 5, four items and a save.
        Run("Pay ExchangeSuccess {1001=200,1002=100,1003=1,1004=6,1007=1}");
        Assert.Equal((200L, 600, 6), (GameData.Player.Money, GameData.Player.Gem, PlayerPrefs.GetInt("recharge")));
        Assert.True(GameLogic.IsGoodBought(5));
        Assert.Equal(new[] { 5, 5, 5, 5 }, GameData.Item[38..42]);
        Assert.Equal("yes", PlayerPrefs.GetString("SaveIndex-0"));

        Run("Pay ExchangeSuccess {1005=2}");
        Assert.Equal((9, 9, "get"), (GameData.Npc.Level[0], GameData.Npc.SkillLevel[0][0], GameData.Player.RechargeReward02));
        Assert.Equal(("获得充值赠送弟子", GameData.Npc.Name[0]), (Msg, Text("Canvas/UI/UI_NpcInfo/window/name")));

        // Repeating an entry already taken shows the already-exchanged tip, and only one more
        // disciple is added.
        Run("Pay ExchangeSuccess {1005=1}", "Pay ExchangeSuccess {1006=1}");
        Assert.Equal(("get", 2), (GameData.Player.RechargeReward01, GameData.Npc.Name.Count));
        Assert.Equal("已经兑换过，无法再次兑换", Tip);
    }

    [Fact]
    public async Task HykbGiftCodesAreVerifiedByTheCodeServer()
    {
        // Binding port 0 lets the system pick a free port, which is released for the listener
        // started later.
        int port = FreePort();
        GameObject.Find("Pay").GetComponent<AndroidPay>().CodeUrl = $"http://127.0.0.1:{port}/";
        const string code = "Canvas/UI/UI_Focus/window/InputField/Text";
        Run("Pay GetCodeReward " + code);
        Assert.Equal("请先输入兑换码", Msg);

        // The code is typed with a space. The form sent below carries "AB12", without it.
        Run("set " + code + " AB 12");
        // While offline the code server is not asked, and only the network message appears.
        Application.internetReachability = NetworkReachability.NotReachable;
        Run("Pay GetCodeReward " + code);
        Assert.Equal("网络异常，请检查你的网络状态", Msg);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // The listener must already be waiting, because the stub's SendWebRequest blocks until the
        // reply arrives.
        Task<string> form = Serve(port, "{\"code\":\"100\",\"msg\":\"888\\u4ed9\\u6676\\u793c\\u5305\"}");
        Run("Pay GetCodeReward " + code);
        Assert.Equal(888, GameData.Player.Gem);
        Assert.True(Shown("Canvas/UI/UI_Reward"));
        var fields = (await form).Split('&').Select(f => f.Split('=')).ToDictionary(f => f[0], f => WebUtility.UrlDecode(f[1]));
        Assert.Equal(("checkkey", "AB12"), (fields["ac"], fields["key"]));
        // The token is expected to be the MD5 of "#kb2", the sent ts, "|AB12" and "$", in that
        // order.
        Assert.Equal(GameLogic.Md5Sum($"#kb2{fields["ts"]}|AB12$"), fields["token"]);

        // No listener is running now, so the tip shows the code was rejected before any request
        // was made.
        Run("Pay GetCodeReward " + code);
        Assert.Equal("已经兑换过，无法再次兑换", Tip);

        // A different code bringing the same gift leaves the gems at 888.
        form = Serve(port, "{\"code\":\"100\",\"msg\":\"888\\u4ed9\\u6676\\u793c\\u5305\"}");
        Run("set " + code + " CD34", "Pay GetCodeReward " + code);
        Assert.Equal(888, GameData.Player.Gem);

        // Reply code 107 shows its message and saves no mark for EF56.
        form = Serve(port, "{\"code\":\"107\",\"msg\":\"\"}");
        Run("set " + code + " EF56", "Pay GetCodeReward " + code);
        Assert.Equal("兑换码已过期", Msg);
        Assert.Equal("", PlayerPrefs.GetString("save0HYKBCodeEF56"));

        // With no listener left, the request fails and the connection error is written out.
        Run("set " + code + " GH78", "Pay GetCodeReward " + code);
        Assert.Contains("refused", output.ToString());
    }

    [Fact]
    public void GiftCodeRewardsAreGivenOnce()
    {
        // The code field is filled first so the test can check that success clears it.
        Run("set Canvas/UI/UI_Focus/window/InputField x", "Pay GetCodeRewardSuccess 小爆哥礼包");
        Assert.Equal((1, "get", "yes"), (GameData.Npc.SkillLevel[0][0], GameData.Player.RechargeReward02, PlayerPrefs.GetString("Mark_RechargeReward02")));
        Assert.True(Shown("Canvas/UI/UI_NpcInfo"));
        Assert.Equal("", GameObject.Find("Canvas/UI/UI_Focus/window/InputField").GetComponent<UnityEngine.UI.InputField>().text);

        // The second gift twice, then the first gift again: gems and item 39 are granted once, and
        // there is still one disciple.
        Run("Pay GetCodeRewardSuccess 快爆掌门人礼包", "Pay GetCodeRewardSuccess 快爆掌门人礼包", "Pay GetCodeRewardSuccess 小爆哥礼包");
        Assert.Equal((500, 5, 1), (GameData.Player.Gem, GameData.Item[39], GameData.Npc.Name.Count));
        Assert.Equal("已经兑换过，无法再次兑换", Tip);

        // Each known error code has its own message. An unknown code, 999, gets the general
        // message with the code appended.
        var texts = new[] { "101", "104", "109", "106", "108", "999" }.Select(c => { Run("Pay GetCodeRewardFaild " + c); return Msg; });
        Assert.Equal(new[] { "请校准你的手机时间后再试", "兑换码输入有误，请确认无误后再试", "服务器忙碌，请稍后再试", "尚未开启兑换", "兑换码已使用", "兑换出错了，请联系我们，错误码：999" }, texts);
    }

    [Fact]
    public void CodeWayCommentAndTheReviewWindow()
    {
        Run("Pay ViewGetCodeWay", "Pay GotoComment", "Game UI_Review.OpenWindow");
        Assert.Contains("OpenURL https://m.3839.com/article/924392.html", output.ToString());
        Assert.Contains("Android GotoComment()", output.ToString());
        const string window = "Canvas/UI/UI_Review/window/";
        // Before any review, the review button shows and the award button is hidden.
        Assert.Equal(("50000", true, false), (Text(window + "award/num"), Shown(window + "btn_review"), Shown(window + "btn_getaward")));

        PlayerPrefs.SetString("PlayerReview", "yes");
        Run("Game UI_Review.OpenWindow");
        Assert.Equal((false, true), (Shown(window + "btn_review"), Shown(window + "btn_getaward")));

        PlayerPrefs.SetString("PlayerGetReviewAward", "yes");
        Run("Game UI_Review.OpenWindow");
        // Once the award is taken, the review button returns and the award is hidden.
        Assert.Equal((true, false, false), (Shown(window + "btn_review"), Shown(window + "btn_getaward"), Shown(window + "award")));
    }

    [Fact]
    public void TheBackKeySavesInTheGameSceneAndQuits()
    {
        // Without DearPlayer, the back key quits without calling OnExit and the save index stays
        // "no".
        Run("wait 4", "key Escape");
        Assert.True(Engine.HasQuit);
        Assert.Equal("no", PlayerPrefs.GetString("SaveIndex-0"));

        // Load clears PlayerPrefs, so DearPlayer is set only after reloading.
        Program.Load();
        PlayerPrefs.SetString("DearPlayer", "yes");
        Run("wait 4", "key Escape");
        Assert.Contains("Android OnExit()", output.ToString());
        Assert.True(Engine.HasQuit);
        Assert.Equal("yes", PlayerPrefs.GetString("SaveIndex-0"));
    }

    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Answers one request on 127.0.0.1 with the reply, and gives the form it was sent.
    static Task<string> Serve(int port, string reply)
    {
        // Listening starts before the task returns, so a request sent right after is not refused.
        // The task blocks on a pool thread for one request, then closes the listener.
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        return Task.Run(() =>
        {
            HttpListenerContext context = listener.GetContext();
            string form = new StreamReader(context.Request.InputStream).ReadToEnd();
            byte[] body = Encoding.UTF8.GetBytes(reply);
            context.Response.OutputStream.Write(body);
            context.Response.Close();
            listener.Close();
            return form;
        });
    }
}
