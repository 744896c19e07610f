/*
 * Checks the smaller windows: the random shop, the recharge rewards, the event record, the reward
 * popup and the save slots. Each test opens a window through a Game command or a direct call and
 * reads its rows with `Rows`. It then checks the text, icons and visibility in those rows against
 * `GameConfig` and `GameData`. Row clicks are passed as the row's path, with "#n" selecting the
 * nth row counting from 1, or with a row name.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WindowTests : GameTest
{
    const string Shop = "Canvas/UI/UI_RandomShop/window/img_back/scroll/grid";

    [Fact]
    public void TheRandomShopListsAndSellsItsGoods()
    {
        Run("Game UI_RandomShop.OpenWindow");
        Transform[] rows = Rows(Shop);
        Assert.Equal(GameConfig.RandomShop.ItemId.Length, rows.Length);
        // Row 0 costs 200 gems and holds a single item, so its count label is hidden.
        Assert.Equal(("200", false, GameLogic.Icons[GameConfig.Item.IconId[0]]), (rows[0].Find("btn_buy/cost").GetComponent<Text>().text, rows[0].Find("count").gameObject.activeSelf, rows[0].Find("icon").GetComponent<Image>().sprite));
        Assert.Equal(("5", true), (rows[3].Find("count").GetComponent<Text>().text, rows[3].Find("count").gameObject.activeSelf));
        // Rows 0 and 3 get different background colours, which are set per item.
        Assert.NotEqual(rows[0].Find("Image").GetComponent<Image>().color, rows[3].Find("Image").GetComponent<Image>().color);

        Run("Game UI_RandomShop.Buy " + Shop + "#1");
        Assert.Equal(("仙晶不足", 0), (Msg, GameData.Item[0]));

        GameData.SetGem(250);
        Run("Game UI_RandomShop.Buy " + Shop + "#1");
        // "#1" is row 0: 250 gems minus its 200 cost leaves 50, and item 0 goes from 0 to 1.
        Assert.Equal((50, 1, "购买成功"), (GameData.Player.Gem, GameData.Item[0], Msg));
        Assert.True(Shown("Canvas/UI/UI_Reward"));
        // Buying does not remove the row from the list.
        Assert.Equal(rows.Length, Rows(Shop).Length);

        Run("Game UI_RandomShop.ViewItem " + Shop + "#4");
        Assert.Equal(("筑基丹", "0"), (Text("Canvas/UI/UI_ItemInfo/window/name"), Text("Canvas/UI/UI_ItemInfo/window/count/num")));
    }

    [Fact]
    public void RechargeRewardsGiveDisciplesWhenTheirConditionsHold()
    {
        Run("Game UI_RechargeReward.OpenWindow", "Game UI_RechargeReward.GetStudent 0");
        Assert.Equal("条件未达成", Msg);
        Run("Game UI_RechargeReward.GetStudent 2", "Game UI_RechargeReward.GetStudent 1");
        Assert.Empty(GameData.Npc.Name);
        // Unmet rewards 2 and 1 create no disciple and bring up the focus window.
        Assert.True(Shown("Canvas/UI/UI_Focus"));

        GameData.Item[0] = GameData.Item[1] = GameData.Item[2] = 1;
        GameData.Player.KnockoutWinCount = 10;
        Run("wait 0.5");
        // Holding one each of items 0 to 2 and 10 wins meets conditions 1 and 3, and the texts
        // refresh after half a second.
        Assert.Equal(("收集3部升仙残页  (3/3)", "获得10次迷仙林最终胜利  （10/10）"), (Text("Canvas/UI/UI_RechargeReward/window/desc1"), Text("Canvas/UI/UI_RechargeReward/window/desc3")));

        Run("Game UI_RechargeReward.GetStudent 0", "Game UI_RechargeReward.GetStudent 2", "Game UI_RechargeReward.GetStudent 0");
        // Rewards 0 and 2 each give one disciple; claiming 0 again gives nothing. The first
        // disciple's skill level 9 comes from reward 0.
        Assert.Equal((2, 9), (GameData.Npc.Name.Count, GameData.Npc.SkillLevel[0][1]));
        Assert.Equal(("get", "get"), (GameData.Player.RechargeReward01, GameData.Player.RechargeReward03));
        Assert.True(Shown("Canvas/UI/UI_RechargeReward/window/state1") && Shown("Canvas/UI/UI_RechargeReward/window/state3") && Shown("Canvas/UI/UI_NpcInfo"));
        // Claimed rewards show their state mark and hide the get button.
        Assert.False(Shown("Canvas/UI/UI_RechargeReward/window/btn_get"));

        PlayerPrefs.SetString("Mark_RechargeReward02", "yes");
        Run("Game UI_RechargeReward.GetStudent 1");
        // Reward 02 depends on the mark key, which is set here in place of a game condition.
        Assert.Equal((3, "get"), (GameData.Npc.Name.Count, GameData.Player.RechargeReward02));
    }

    [Fact]
    public void TheRecordWindowListsTheNewestHundredOfOneType()
    {
        for (int i = 0; i < 250; i++)
        {
            GameData.Player.EventRecord.Add("事件" + i);
            // Even events are type 0 and odd events are type 1, giving 125 of each.
            GameData.Player.EventRecordType.Add(i % 2);
        }
        // Opening type 1 and then type 0 checks that the second open replaces the first list.
        Run("Game UI_Record.OpenWindow 1", "Game UI_Record.OpenWindow 0");
        Transform[] rows = Rows("Canvas/UI/UI_Record/img_back/scroll/grid");
        Assert.Equal(100, rows.Length);
        // Newest first: type 0 runs from 248 down by twos, and the 100th entry is 248 − 2×99 = 50;
        // older entries are dropped.
        Assert.Equal(("事件248", "事件50"), (rows[0].Find("record").GetComponent<Text>().text, rows[99].Find("record").GetComponent<Text>().text));
    }

    [Fact]
    public void TheRewardWindowMergesItemsOfOneId()
    {
        PlayerPrefs.SetString("SoundOn", "yes");
        // A muted source must be unmuted when the window opens with sound on.
        GameObject.Find("Canvas/UI/UI_Reward/window").GetComponent<AudioSource>().mute = true;
        // Pairs are id and count; id -1 has no item name.
        GameObject.Find("Game").GetComponent<UI_Reward>().OpenWindow(new List<int[]> { new[] { -1, 100 }, new[] { 3, 2 }, new[] { -1, 5 }, new[] { 3, 1 } });
        Transform[] rows = Rows("Canvas/UI/UI_Reward/window/img_back/grid");
        // Rows are named by id, one per id, in order of first appearance.
        Assert.Equal(new[] { "-1", "3" }, rows.Select(r => r.name));
        // Counts add up: 100 + 5 = 105 for id -1 and 2 + 1 = 3 for id 3.
        Assert.Equal(("105", "", "3", "筑基丹"), (Text(rows[0], "count"), Text(rows[0], "name"), Text(rows[1], "count"), Text(rows[1], "name")));
        Assert.False(GameObject.Find("Canvas/UI/UI_Reward/window").GetComponent<AudioSource>().mute);

        Run("Game UI_Reward.ViewItem Canvas/UI/UI_Reward/window/img_back/grid/3");
        Assert.Equal("筑基丹", Text("Canvas/UI/UI_ItemInfo/window/name"));
    }

    [Fact]
    public void TheSaveWindowShowsSavedAndEmptySlots()
    {
        const string grid = "Canvas/UI/UI_Save/window/scroll/grid";
        Run("Game UI_Save.OpenWindow");
        // An empty slot shows the empty label and no delete button.
        Assert.All(Rows(grid), r => Assert.Equal(("空存档", false), (Text(r, "name"), r.Find("btn_delete").gameObject.activeSelf)));
        Assert.Equal(GameDefine.MaxSaveIndex, Rows(grid).Length);

        GameData.Player.Name = "青云门";
        GameData.Skill.StudyLevel[1] = 1;
        GameData.Skill.StudyLevel[2] = 1;
        GameData.Schools.SceneId[0] = 1;
        NpcManager.CreateNpc(2, 1);
        Run("Pay ExchangeSuccess {1004=6}", "Game UI_Save.CloseWindow", "Game UI_Save.OpenWindow");
        Transform[] rows = Rows(grid);
        // After reopening, slot 0 shows the sect name, power, learned skill and scene set above.
        Assert.Equal(("青云门", GameData.Schools.Power[0].ToString(), "大衍诀", "落霞谷"), (Text(rows[0], "name"), Text(rows[0], "power/num"), Text(rows[0], "skill"), Text(rows[0], "scene/text")));
        Assert.True(rows[0].Find("btn_delete").gameObject.activeSelf);
        // Slot 1 stays empty, with its power row hidden.
        Assert.Equal(("空存档", false), (Text(rows[1], "name"), rows[1].Find("power").gameObject.activeSelf));
    }

    /// <summary>
    /// Reads the Text of a child found by a path relative to a row.
    /// </summary>
    static string Text(Transform row, string path) => row.Find(path).GetComponent<Text>().text;
}
