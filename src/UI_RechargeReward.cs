/*
 * Manages three one-time rewards that each grant an NPC. CanGetStudent decides eligibility from a
 * claimed field on GameData.Player plus either a progress condition or a "yes" mark in
 * PlayerPrefs. GetStudent creates the NPC and records the claim, and RefreshUI shows progress and
 * claimed states. A claim writes both the player field ("get") and the preference mark. The mark
 * alone makes a reward eligible whenever the player field is not "get". While the window is open,
 * Update refreshes it every half second.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RechargeReward : MonoBehaviour
{
    public Transform thisUI;

    public Transform Game;

    float timekeeping;

    public void OpenWindow()
    {
        LoadData();
        thisUI.gameObject.SetActive(true);
    }

    public void CloseWindow()
    {
        thisUI.gameObject.SetActive(false);
        DealWithData();
    }

    void LoadData()
    {
        RefreshUI();

    }

    void DealWithData()
    {

    }

    /// <summary>
    /// Index 0 needs three god books or the mark, index 1 needs the mark only, and index 2 needs
    /// ten knockout wins or the mark. Each case also requires that the reward is not already "get",
    /// and any other index returns false.
    /// </summary>
    public static bool CanGetStudent(int index)
    {
        if (index == 0)//品尝千年灵果读取残页条件
        {
            if(GameData.Player.RechargeReward01!="get")
            {
                if(Base.GetAllGodBookCount(0)>=3 || PlayerPrefs.GetString("Mark_RechargeReward01") == "yes")
                {
                    return true;
                }
            }
        }
        else if(index == 1)//无上神通：金玉数据读取残页条件
        {
            if (GameData.Player.RechargeReward02 != "get"&& PlayerPrefs.GetString("Mark_RechargeReward02") == "yes")
            {
                return true;
            }
        }
        else if (index == 2)//获取10次迷仙林胜利
        {
            if (GameData.Player.RechargeReward03 != "get")
            {
                if (GameData.Player.KnockoutWinCount >= 10 || PlayerPrefs.GetString("Mark_RechargeReward03") == "yes")
                {
                    return true;
                }
            }
        }
        return false;
    }



    /// <summary>
    /// Static so it can be called without this window. It creates a type-9 NPC at level 1, sets the
    /// first skill level to match, recomputes attributes and records the claim in both places.
    /// </summary>
    public static int GetStudent_HYKB()
    {
        int level = 1;
        int npc = NpcManager.CreateNpc(9, level);
        GameData.Npc.SkillLevel[0][npc] = level;
        Base.SetNpcRealAttribute(npc);
        GameData.Player.RechargeReward02 = "get";
        PlayerPrefs.SetString("Mark_RechargeReward02", "yes");
        return npc;
    }





    public void GetStudent(int index)
    {
        // npc stays -1 when no branch creates one, so unknown indexes skip the info window.
        int npc = -1;
        if (index == 0)
        {
            if (!CanGetStudent(index))
            {
                GameTip.SystemMsg("条件未达成");
                return;
            }
            int level = 0;
            npc = NpcManager.CreateNpc(9, level);
            GameData.Player.RechargeReward01 = "get";
            PlayerPrefs.SetString("Mark_RechargeReward01", "yes");
        }
        else if (index == 1)
        {
            if (!CanGetStudent(index))
            {
                // When index 1 is not yet available, this opens the focus window on the object
                // named Game instead of showing a message.
                GameObject.Find("Game").GetComponent<UI_Focus>().OpenWindow();
                return;
            }
            npc = GetStudent_HYKB();
        }
        else if(index == 2)
        {
            if (!CanGetStudent(index))
            {
                GameTip.SystemMsg("条件未达成");
                return;
            }
            // Level 9 is used both at creation and in the first skill level table before
            // attributes are recomputed.
            int level = 9;
            npc = NpcManager.CreateNpc(9, level);
            GameData.Npc.SkillLevel[0][npc] = level;
            Base.SetNpcRealAttribute(npc);
            PlayerPrefs.SetString("Mark_RechargeReward03", "yes");
            GameData.Player.RechargeReward03 = "get";
        }
        if (npc > -1)
        {
            Game.GetComponent<UI_NpcInfo>().OpenWindow2(npc);
        }
        
        RefreshUI();
    }
    void RefreshUI()
    {
        thisUI.Find("window/desc1").GetComponent<Text>().text = string.Format("收集3部升仙残页  ({0}/3)", Base.GetAllGodBookCount(0));
        thisUI.Find("window/desc3").GetComponent<Text>().text = string.Format("获得10次迷仙林最终胜利  （{0}/10）", GameData.Player.KnockoutWinCount);

        // Each block only switches a reward to the claimed look; a reward not yet claimed keeps
        // whatever state the scene set up.
        if (GameData.Player.RechargeReward01 == "get")
        {
            thisUI.Find("window/state1").gameObject.SetActive(true);
            thisUI.Find("window/btn_get").gameObject.SetActive(false);
        }
        if (GameData.Player.RechargeReward02 == "get")
        {
            thisUI.Find("window/state2").gameObject.SetActive(true);
            thisUI.Find("window/btn_get2").gameObject.SetActive(false);
        }
        if (GameData.Player.RechargeReward03 == "get")
        {
            thisUI.Find("window/state3").gameObject.SetActive(true);
            thisUI.Find("window/btn_get3").gameObject.SetActive(false);
        }
    }
    // Use this for initialization
    void Start() 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
        if (!thisUI.gameObject.activeSelf)
        {
            return;
        }
        timekeeping += Time.deltaTime;
        if (timekeeping >= 0.5f)
        {
            timekeeping = 0;
            RefreshUI();
        }
    }
}
