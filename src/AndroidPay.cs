/*
 * Connects the game to the Android activity for purchases, rewarded video ads, redemption codes
 * and exiting. Start fetches the current activity, which every later Call depends on, and
 * schedules BuDan to run after three seconds. ClickToPay sends an order to the activity, and
 * PaySuccess, PayFaild and CancelPay handle the outcome, each ending in InitPayParam. ViewAd
 * stores the ad type in Settings.CurAdType so that ViewAdSuccess can apply the matching reward.
 * Codes are redeemed in two ways: Exchange hands the code to the activity and ExchangeSuccess
 * parses the returned items, while GetCodeReward posts the code to CodeUrl and routes the reply to
 * GetCodeRewardSuccess or GetCodeRewardFaild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AndroidPay : MonoBehaviour
{
    public Transform Game;
    AndroidJavaClass unityPlayer;
    AndroidJavaObject currentActivity;
    public string CodeUrl = "https://huodong.4399.com/hykb/admincdkey/codesapi.php";
    /// <summary>
    /// Holds the IAPID of the goods being bought; ClickToPay sets it and InitPayParam clears it.
    /// </summary>
    string curGoodsName = string.Empty;

    void Start()
    {
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Every Call in this class goes through currentActivity, so Start must run before any of
        // them.
        currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        curGoodsName = string.Empty;
        // Runs BuDan once, by name, three seconds after start.
        Invoke("BuDan", 3f);
    }

    public void ClickToPay(int goodsId)
    {
        // The order id is five random digits followed by the Unix-seconds timestamp; the int
        // overload of Range excludes its upper bound, so the prefix runs from 10000 to 99998.
        string orderId = UnityEngine.Random.Range(10000,99999).ToString() + GetTimeStamp();
        curGoodsName = GameConfig.Pay.IAPID[goodsId];
        int goodsCost = GameConfig.Pay.Cost[goodsId];

        float temp = 1;

        // The discount applies only when the goods are flagged 1 in Discount and the
        // "Dea_Xianxia_PayDiscount" pref is "1", which Loading.GetPayDiscountState writes.
        if (GameConfig.Pay.Discount[goodsId] == 1 && PlayerPrefs.GetString("Dea_Xianxia_PayDiscount") == "1")
        {
            temp = GameDefine.PayDiscount;
        }

        if (temp < 1)
        {
            // The cast truncates: a cost of 30 at a 0.8 discount gives 24.
            goodsCost = (int)(GameConfig.Pay.Cost[goodsId] * temp);
        }

        // Stops truncation from sending zero: a cost of 1 at 0.5 becomes 0 and is raised back to
        // 1.
        if (goodsCost <= 0) goodsCost = 1;

        // The goods index is sent as a string and the amount as the cost times 100, so 24 is sent
        // as 2400.
        currentActivity.Call("pay", orderId, goodsId.ToString(), curGoodsName, goodsCost * 100);
    }

    public static string GetTimeStamp()
    {
        // Whole seconds since the Unix epoch in UTC; "f0" rounds the value and drops the decimals.
        TimeSpan ts = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
        return ts.TotalSeconds.ToString("f0");
    }

    void InitPayParam()
    {
        curGoodsName = string.Empty;
        Game.GetComponent<GameLogic>().CloseBuyMask();
    }

    public void PaySuccess(string callback)
    {
        // The callback is expected as "<orderId>/callback/<goodsIndex>", split case-insensitively;
        // "123451600000000/callback/3" gives that order id and index 3.
        string[] result = Regex.Split(callback, "/callback/", RegexOptions.IgnoreCase);

        string orderId = result[0];
        // A repeated delivery of an order already recorded is ignored, so each order id is
        // rewarded once.
        foreach (string s in GameData.Player.PayedOrderRecord)
        {
            if (orderId == s)
            {
                return;
            }
        }

        int n = -1;

        if (!int.TryParse(result[1], out n)) { return; }

        // The index must be a valid slot in Cost, because it also indexes IAPID and IAPParam.
        if (n < 0 || n > GameConfig.Pay.Cost.Length - 1)
        {
            return;
        }

        // Goods 5 is a one-time unlock kept in PlayerPrefs under "DEA" plus its IAPID, the same
        // key that ExchangeSuccess item 1003 sets; if it is already "buy", the method returns
        // before the order is recorded.
        if (n == 5)
        {
            string temp = "DEA" + GameConfig.Pay.IAPID[n];
            if (PlayerPrefs.GetString(temp) == "buy")
            {
                return;
            }

            PlayerPrefs.SetString(temp, "buy");
            Game.GetComponent<UI_Award>().RefreshUI();
        }
        else
        {
            // All other goods add IAPParam[n] through both SetGem and SetAllGem.
            GameData.SetGem(GameConfig.Pay.IAPParam[n]);
            GameData.SetAllGem(GameConfig.Pay.IAPParam[n]);
        }

        // The order is recorded after the reward is applied and before GameData.Save, so the
        // reward and the record persist together.
        GameData.Player.PayedOrderRecord.Add(orderId);

        int recharge = PlayerPrefs.GetInt("recharge");
        // The "recharge" total grows by the list price Cost[n], not by the discounted amount
        // ClickToPay sent.
        PlayerPrefs.SetInt("recharge", recharge + GameConfig.Pay.Cost[n]);

        GameData.Save();

        Game.GetComponent<UI_Pay>().UpdateUI();

        GameTip.SystemMsg(LanguageBase.GetString(1228));
        InitPayParam();

        GameTip.SystemTip(GameConfig.Pay.IAPID[n] + " 购买成功");
    }

    public void PayFaild()
    {
        InitPayParam();
        GameTip.SystemMsg(LanguageBase.GetString(1229));
    }

    public void CancelPay()
    {
        InitPayParam();
    }

    void BuDan()
    {
        currentActivity.Call("BuDan");
    }

    //观看广告
    public void ViewAd(string AdType)
    {
        // A normal ad is gated by a cooldown. An empty ADAward_Time means none is running, so
        // viewAD_Award is reset to 0 and the ad plays. Otherwise the remaining seconds are shown
        // and no ad plays.
        if (AdType == Settings.Index_AdType_Normal)
        {
            if (GameData.Player.ADAward_Time == string.Empty)
            {
                Settings.viewAD_Award = 0;
            }
            else
            {
                //还有多久
                float leftSecond = GameDefine.awardTime - GameLogic.GetRealTimeLong(GameData.Player.ADAward_Time);

                string msg = string.Format(LanguageBase.GetString(806), leftSecond.ToString("f0"));
                GameTip.SystemMsg(msg);
                return;
            }
        }

        // ViewAdSuccess takes no argument, so this stored type is how it knows which reward to
        // grant.
        Settings.CurAdType = AdType;
        currentActivity.Call("ShowVideoAd", AdType, "VIDEO_AD_1");
    }

    public void ViewAdSuccess()
    {
        if (Settings.CurAdType == Settings.Index_AdType_Normal)
        {
            Settings.viewAD_Award = 1;
            Settings.RefreshADAwardUI();
        }
        else if(Settings.CurAdType == Settings.Index_AdType_Skill)
        {
            // Only while a study is running (id above -1) and AdViewMark[0] is still 0; setting
            // the mark to 1 makes later ads for this slot do nothing until something resets it.
            if(GameData.Skill.StudyAffairsId > -1 && GameData.Player.AdViewMark[0] == 0)
            {
                // Cuts the remaining time by the current level's NeedTime times AdEffect: 600 at
                // 0.5 removes 300.
                GameData.Skill.StudyAffairsLeftTime -= GameConfig.Skill.NeedTime[GameData.Skill.StudyAffairsId][GameData.Skill.StudyLevel[GameData.Skill.StudyAffairsId]] * GameDefine.AdEffect;
                GameData.Player.AdViewMark[0] = 1;
                GameObject.Find("Game").GetComponent<UI_Skill>().RefreshUI();

                GameTip.SystemMsg("等待时间已缩短");
            }
        }
        else if (Settings.CurAdType == Settings.Index_AdType_Manage)
        {
            // Same rule as the skill case, using the policy study and mark slot 1.
            if (GameData.Management.StudyPolicyId > -1 && GameData.Player.AdViewMark[1] == 0)
            {
                GameData.Management.StudyPolicyLeftTime -= GameConfig.ManagementStudy.NeedTime[GameData.Management.StudyPolicyId] * GameDefine.AdEffect;
                GameData.Player.AdViewMark[1] = 1;
                GameObject.Find("Game").GetComponent<UI_Management>().RefreshUI();

                GameTip.SystemMsg("等待时间已缩短");
            }
        }
        else if(Settings.CurAdType == Settings.Index_AdType_Zhen)
        {
            // Applies only while ZhenState[0] is 1, using mark slot 2 and the time needed for the
            // current Zhen level.
            if (GameData.Schools.ZhenState[0] == 1 && GameData.Player.AdViewMark[2] == 0)
            {
                GameData.Player.ZhenUpgrade_LeftTime -= GameConfig.Zhen.NeedTime[GameData.Schools.ZhenLevel[0]] * GameDefine.AdEffect;
                GameData.Player.AdViewMark[2] = 1;
                GameObject.Find("Game").GetComponent<UI_Department>().RefreshZhenInfo();

                GameTip.SystemMsg("等待时间已缩短");
            }
        }
        else if(Settings.CurAdType == Settings.Index_AdType_Chou)
        {
            // The key contains today's date, so the counter starts again each day; once it reaches
            // Chou_Ad_MaxCount, further successes do nothing.
            string today = "AD_Chou" + DateTime.Today.ToString("yyyy-MM-dd");
            if(PlayerPrefs.GetInt(today) < GameDefine.Chou_Ad_MaxCount)
            {
                GameObject.Find("Game").GetComponent<UI_Mystery>().Chou_Ani();
                PlayerPrefs.SetInt(today, PlayerPrefs.GetInt(today) + 1);
                // The cooldown restarts after each draw granted.
                GameData.Player.Chou_Ad_Cooldown = GameDefine.Chou_Ad_Cooldown;
            }
        }
        else if(Settings.CurAdType == Settings.Index_AdType_Chou2)
        {
            // Same daily limit as the case above, with its own key, maximum and cooldown.
            string today = "AD_Chou2" + DateTime.Today.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetInt(today) < GameDefine.Chou2_Ad_MaxCount)
            {
                GameObject.Find("Game").GetComponent<UI_Mystery>().Chou2_Ani();
                PlayerPrefs.SetInt(today, PlayerPrefs.GetInt(today) + 1);
                GameData.Player.Chou2_Ad_Cooldown = GameDefine.Chou2_Ad_Cooldown;
            }
        }
    }

    public void ViewAdFaild(string errMsg)
    {
        GameTip.SystemMsg(errMsg);
    }

    public void AdNotLoaded()
    {
        GameTip.SystemMsg("广告正在加载，请稍后再试");
    }

    public void Exchange(Text code)
    {
        // An empty code is ignored silently, whereas GetCodeReward warns the player.
        if (code.text == string.Empty) return;

        currentActivity.Call("exchange", code.text);
    }

    public void ExchangeSuccess(string items)
    {
        // With the braces removed, the items form a comma-separated list of id=amount pairs:
        // "{1001=200,1002=50}" grants 200 money and 50 gems, handled pair by pair in order.
        string[] sArray = Regex.Split(items.Replace("{", string.Empty).Replace("}", string.Empty), ",", RegexOptions.IgnoreCase);
        foreach (string i in sArray)
        {
            string[] cellArray = Regex.Split(i, "=", RegexOptions.IgnoreCase);
            int n = 0;

            //兑换code物品id都从1001开始
            //1001：clientitem=1001,num=200 仙石200个

            if (cellArray[0] == "1001")
            {
                // A non-numeric amount returns from the whole method, so no pairs after it are
                // applied.
                if (!int.TryParse(cellArray[1], out n)) { return; }

                GameData.SetMoney(n);
                GameTip.SystemTip(string.Format("兑换成功，获得{0}仙石", n));
            }
            //1002：clientitem=1002,num=200 仙晶200个
            else if (cellArray[0] == "1002")
            {
                if (!int.TryParse(cellArray[1], out n)) { return; }

                GameData.SetGem(n);

                GameTip.SystemTip(string.Format("兑换成功，获得{0}仙晶", n));
            }
            //1003：clientitem=1003,num=1 免广告效果，num=1表示有效，永久
            else if (cellArray[0] == "1003")
            {
                // 1003 ignores its amount and sets the same key that PaySuccess uses for goods 5.
                string noAdKey = "DEA" + GameConfig.Pay.IAPID[5];

                PlayerPrefs.SetString(noAdKey, "buy");
                Game.GetComponent<UI_Award>().RefreshUI();

                GameTip.SystemTip("兑换成功，已获得免广告效果");
            }
            //1004：clientitem=1004,num=6 充值额度恢复6
            else if (cellArray[0] == "1004")
            {
                if (!int.TryParse(cellArray[1], out n)) { return; }

                int recharge = PlayerPrefs.GetInt("recharge");
                // 1004 adds its amount to the saved "recharge" total.
                PlayerPrefs.SetInt("recharge", recharge + n);

                GameData.Save();

                GameTip.SystemTip(string.Format("充值额度已恢复{0}", n));
            }
            //1005：clientitem=1005,num=1 充值赠送弟子已恢复，与充值时领取的赠送弟子效果一致。num为赠送弟子标志。
            else if (cellArray[0] == "1005")
            {
                if (!int.TryParse(cellArray[1], out n)) { return; }

                int npcIndex = -1;
                // An amount of 1 creates a level 0 npc; 2 creates a level 9 npc, sets its first
                // skill level and recomputes its attributes. Any other value creates no npc but
                // still saves and shows the tip.
                if(n == 1)
                {
                    npcIndex = NpcManager.CreateNpc(9, 0, 0);
                    GameData.Player.RechargeReward01 = "get";
                }
                else if(n == 2)
                {
                    int level = 9;
                    npcIndex = NpcManager.CreateNpc(9, level, 0);
                    GameData.Npc.SkillLevel[0][npcIndex] = level;
                    Base.SetNpcRealAttribute(npcIndex);
                    GameData.Player.RechargeReward02 = "get";
                }

                if(npcIndex > -1)
                {
                    GameTip.SystemMsg(LanguageBase.GetString(993));
                    Game.GetComponent<UI_NpcInfo>().OpenWindow2(npcIndex);
                }

                GameData.Save();

                GameTip.SystemTip("充值赠送弟子已恢复");
            }
            //1006：clientitem=1006,num=1  num=1高资质新弟子
            else if (cellArray[0] == "1006")
            {
                // 1006 is refused once RechargeReward01 is "get", and the return also skips any
                // remaining pairs.
                if (GameData.Player.RechargeReward01 == "get")
                {
                    GameTip.SystemTip("已经兑换过，无法再次兑换");
                    return;
                }

                GameObject.Find("Game").GetComponent<UI_RechargeReward>().GetStudent(1);
                GameData.Save();

                GameTip.SystemTip("兑换成功，收获高资质新弟子");
            }
            //1007：clientitem=1007,num=1  num=1800充值元宝
            else if (cellArray[0] == "1007")
            {
                // 1007 grants a fixed bundle whatever its amount; it is the same list as the
                // second gift in GetCodeRewardSuccess.
                List<int[]> items2 = new List<int[]>();
                items2.Add(new int[] { -1, 500 });
                items2.Add(new int[] { 39, 5 });
                items2.Add(new int[] { 40, 5 });
                items2.Add(new int[] { 41, 5 });
                items2.Add(new int[] { 38, 5 });
                ItemManager.GetReward(items2);

                GameData.Save();
            }
        }
    }

    /// <summary>
    /// Error codes "2", "3" and "4" get their own messages; any other value gets a generic one.
    /// </summary>
    public void ExchangeFaild(string errCode)
    {
        if (errCode == "2")
        {
            GameTip.SystemMsg("无效兑换码");
        }
        else if(errCode == "3")
        {
            GameTip.SystemMsg("您已经使用过兑换码");
        }
        else if(errCode == "4")
        {
            GameTip.SystemMsg("该玩家已在同一批次里兑换过");
        }
        else
        {
            GameTip.SystemMsg("兑换出错");
        }
    }

    public void GotoComment()
    {
        currentActivity.Call("GotoComment");
    }

    public void ViewGetCodeWay()
    {
        Application.OpenURL("https://m.3839.com/article/924392.html");
    }

    public void GetCodeReward(Text code)
    {
        if(code.text == string.Empty)
        {
            GameTip.SystemMsg("请先输入兑换码");
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameTip.SystemMsg("网络异常，请检查你的网络状态");
            return;
        }

        // Spaces are removed before both the used check and the request, so "AB 12" and "AB12"
        // count as the same code.
        string realCode = code.text.Replace(" ", string.Empty);
        // The used flag is kept per save slot, because SaveIndex is part of the key; VerifyCode
        // writes it when the server answers 100.
        if(PlayerPrefs.GetString("save" + GameData.SaveIndex + "HYKBCode" + realCode) == "yes")
        {
            GameTip.SystemTip("已经兑换过，无法再次兑换");
            return;
        }

        StartCoroutine(VerifyCode(realCode));
    }

    IEnumerator VerifyCode(string code)
    {
        WWWForm form = new WWWForm();
        // Subtracting the tick count of the Unix epoch and dividing by ticks per second gives the
        // same Unix seconds as GetTimeStamp, truncated rather than rounded.
        string Time = ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000).ToString();
        // The token is built from this time and the code inside fixed text and hashed with
        // GameLogic.Md5Sum; the ts and key fields carry the same time and code.
        string token = string.Format("#kb2{0}|{1}$", Time, code);
        token = GameLogic.Md5Sum(token);

        form.AddField("ac", "checkkey");
        form.AddField("ts", Time);
        form.AddField("key", code);
        form.AddField("gid", "YOUR_GAME_ID");
        form.AddField("secure", "YOUR_SECURE_KEY");
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);
        form.AddField("token", token);
        using (UnityWebRequest request = UnityWebRequest.Post(CodeUrl, form))
        {
            yield return request.SendWebRequest();
            // A network error is only logged, and the player sees no message.
            if (request.isNetworkError)
            {
                Debug.Log(request.error);
            }
            else
            {
                // The reply is read as a flat object: braces and quotes are stripped, then it is
                // split on commas into pairs and on colons into key and value, so
                // {"code":"100","msg":"x"} yields code 100.
                string tmp = request.downloadHandler.text;
                tmp = tmp.Replace("{", string.Empty);
                tmp = tmp.Replace("}", string.Empty);
                tmp = tmp.Replace("\"", string.Empty);

                string[] sArray = Regex.Split(tmp, ",", RegexOptions.IgnoreCase);
                string[] result = new string[2] { string.Empty, string.Empty };

                foreach (string i in sArray)
                {
                    string[] cellArray = Regex.Split(i, ":", RegexOptions.IgnoreCase);

                    if (cellArray[0] == "code")
                    {
                        result[0] = cellArray[1];
                    }
                    else if (cellArray[0] == "msg")
                    {
                        // The message is decoded with Unicode2String and becomes the gift type
                        // passed to GetCodeRewardSuccess.
                        result[1] = GameLogic.Unicode2String(cellArray[1]);
                    }
                }

                if (result[0] == "100")
                {
                    // The code is marked used before the reward is granted; each gift handler
                    // still keeps its own once-only check.
                    PlayerPrefs.SetString("save" + GameData.SaveIndex + "HYKBCode" + code, "yes");
                    GetCodeRewardSuccess(result[1]);
                }
                else
                {
                    // Any code other than "100" goes to the failure handler, including an empty
                    // one when the reply had no code field.
                    GetCodeRewardFaild(result[0]);
                }
            }
        }
    }

    public void GetCodeRewardSuccess(string codeType)
    {
        // codeType is matched against three fixed gift names. The first is guarded by
        // RechargeReward02 in the save data; the other two are guarded by global PlayerPrefs keys,
        // which hold across all save slots. An unknown name grants nothing.
        if(codeType == "小爆哥礼包")
        {
            if (GameData.Player.RechargeReward02 == "get")
            {
                GameTip.SystemTip("已经兑换过，无法再次兑换");
                return;
            }

            // GetStudent_HYKB returns the new npc's index, which opens its info window.
            int npcIndex = UI_RechargeReward.GetStudent_HYKB();
            Game.GetComponent<UI_NpcInfo>().OpenWindow2(npcIndex);
            GameData.Save();
            GameTip.SystemTip("兑换成功，收获高资质新弟子");
        }
        else if(codeType == "快爆掌门人礼包")
        {
            if(PlayerPrefs.GetString("HYKB_GetKeyReward_KBZMR") == "yes")
            {
                GameTip.SystemTip("已经兑换过，无法再次兑换");
                return;
            }

            List<int[]> items2 = new List<int[]>();
            items2.Add(new int[] { -1, 500 });
            items2.Add(new int[] { 39, 5 });
            items2.Add(new int[] { 40, 5 });
            items2.Add(new int[] { 41, 5 });
            items2.Add(new int[] { 38, 5 });
            ItemManager.GetReward(items2);

            PlayerPrefs.SetString("HYKB_GetKeyReward_KBZMR", "yes");
            GameData.Save();
        }
        else if(codeType == "888仙晶礼包")
        {
            if(PlayerPrefs.GetString("HYKB_GetKeyReward_888GEM") == "yes")
            {
                GameTip.SystemTip("已经兑换过，无法再次兑换");
                return;
            }
            List<int[]> items = new List<int[]>();
            items.Add(new int[] { -1, 888 });
            ItemManager.GetReward(items);

            PlayerPrefs.SetString("HYKB_GetKeyReward_888GEM", "yes");
            GameData.Save();
        }

        // The input field is cleared for any matched or unknown name, but not after an early
        // return for a gift already claimed.
        GameObject.Find("Game").GetComponent<UI_Focus>().thisUI.Find("window/InputField").GetComponent<InputField>().text = string.Empty;
    }

    /// <summary>
    /// Listed server codes map to specific messages; any other code is shown to the player in a
    /// generic message.
    /// </summary>
    public void GetCodeRewardFaild(string errCode)
    {
        if (errCode == "101")
        {
            GameTip.SystemMsg("请校准你的手机时间后再试");
        }
        else if (errCode == "103" || errCode == "104" || errCode == "115")
        {
            GameTip.SystemMsg("兑换码输入有误，请确认无误后再试");
        }
        else if (errCode == "105" || errCode == "109")
        {
            GameTip.SystemMsg("服务器忙碌，请稍后再试");
        }
        else if (errCode == "106")
        {
            GameTip.SystemMsg("尚未开启兑换");
        }
        else if (errCode == "107")
        {
            GameTip.SystemMsg("兑换码已过期");
        }
        else if (errCode == "108")
        {
            GameTip.SystemMsg("兑换码已使用");
        }
        else
        {
            GameTip.SystemMsg(string.Format("兑换出错了，请联系我们，错误码：{0}", errCode));
        }
    }

    void Update()
    {
        // Escape, the Android back button, saves only when the active scene is "game", then calls
        // the activity's OnExit.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            //安卓返回键
            
            if (SceneManager.GetActiveScene().name == "game")
            {
                GameData.Save();
            }
             
            currentActivity.Call("OnExit");
        }
    }
}
