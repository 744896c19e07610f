/*
 * Holds the whole save state as static objects, which NewGame rebuilds and the static constructor
 * runs once. Save writes them to PlayerPrefs by walking each object's public fields through
 * reflection, so a new public field is saved automatically only if its type matches a handled
 * case. The lists in NpcData are parallel and indexed by disciple number.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// 存档数据
public class GameData
{
    public class PlayerData
    {
        public string Name = "无名";
        public int SceneIndex;
        public int Gem;
        public long Money;
        public long AllGem;//累计获得仙晶
        public int MaxStudentNum = 10;
        public int KnockoutWinCount;
        /// <summary>
        /// ChouLeftTime and the two ad cooldowns are seconds; GameLogic.Update lowers each by one
        /// per world second and clamps it at 0.
        /// </summary>
        public int ChouLeftTime;
        public int Chou_Ad_Cooldown;
        public int Chou2_Ad_Cooldown;
        public string ADAward_Time = string.Empty;
        public int[] AdViewMark = new int[3];
        public float ZhenUpgrade_LeftTime;
        public string RechargeReward01 = string.Empty;
        public string RechargeReward02 = string.Empty;
        public string RechargeReward03 = string.Empty;
        public List<string> PayedOrderRecord = new List<string>();
        public List<string> EventRecord = new List<string>();
        public List<int> EventRecordType = new List<int>();
    }

    public class SkillData
    {
        public int StudyAffairsId = -1;
        public float StudyAffairsLeftTime;
        /// <summary>
        /// One study level per entry of GameConfig.Skill.Type, so four.
        /// </summary>
        public int[] StudyLevel = new int[GameConfig.Skill.Type.Length];
    }

    public class ManagementData
    {
        public int StudyPolicyId = -1;
        public float StudyPolicyLeftTime;
    }

    //门派，0为玩家门派
    public class SchoolsData
    {
        /// <summary>
        /// Index 0 is the player's school, and every array holds three schools.
        /// </summary>
        public int[] ZhenState = new int[3];
        public int[] ZhenLevel = new int[3];
        public int[] Power = new int[3];
        public int[] SceneId = { 0, 1, 2 };
    }

    //弟子
    public class NpcData
    {
        public List<string> Name = new List<string>();
        public List<int> Quality = new List<int>();
        public List<int> Level = new List<int>();
        public List<int> School = new List<int>();
        public List<int> Power = new List<int>();
        /// <summary>
        /// One list per skill slot, each indexed by disciple like the other lists;
        /// NpcManager.CreateNpc appends to every slot.
        /// </summary>
        public List<int>[] SkillLevel = { new List<int>() };
    }

    public static int SaveIndex;
    public static PlayerData Player;
    public static SkillData Skill;
    public static ManagementData Management;
    public static SchoolsData Schools;
    public static NpcData Npc;
    public static int[] Item;//背包：每种物品的数量

    static GameData()
    {
        NewGame();
    }

    public static void NewGame()
    {
        Player = new PlayerData();
        Skill = new SkillData();
        Management = new ManagementData();
        Schools = new SchoolsData();
        Npc = new NpcData();
        // Sized from the item config so that each item id indexes its own count.
        Item = new int[GameConfig.Item.IconId.Length];
    }

    public static void SetGem(int num)
    {
        // Adds rather than sets, so a negative num spends.
        Player.Gem += num;
    }

    public static void SetAllGem(int num)
    {
        Player.AllGem += num;
    }

    public static void SetMoney(long num)
    {
        Player.Money += num;
    }

    public static int GetStudentNum()
    {
        // Counts the disciples in school 0, the player's school.
        return Npc.School.Count(school => school == 0);
    }

    //仙石比例随门派所在地提升
    public static float GetMoneyScale()
    {
        // SceneIndex 0, 1 and 2 give 1, 1.5 and 2.
        return 1f + Player.SceneIndex * 0.5f;
    }

    public static void Save()
    {
        // Keys are this slot prefix, then a section prefix, then the field name: Player's Gem in
        // slot 0 is save0Gem and Skill's StudyLevel is save0Skill_StudyLevel.
        string slot = "save" + SaveIndex;
        // Marks the slot as used.
        PlayerPrefs.SetString("SaveIndex-" + SaveIndex, "yes");
        SaveFields(slot, Player);
        SaveFields(slot + "Skill_", Skill);
        SaveFields(slot + "Management_", Management);
        SaveFields(slot + "Schools_", Schools);
        SaveFields(slot + "Npc_", Npc);
        PlayerPrefsX.SetIntArray(slot + "Item", Item);
    }

    static void SaveFields(string prefix, object data)
    {
        foreach (FieldInfo field in data.GetType().GetFields())
        {
            string key = prefix + field.Name;
            object value = field.GetValue(data);
            // The order of checks matters: int[] and List<int> match IEnumerable<int>, while a
            // string is not IEnumerable<string> and falls through to ToString, as do the long and
            // float fields.
            if (value is int number) PlayerPrefs.SetInt(key, number);
            else if (value is IEnumerable<int> numbers) PlayerPrefsX.SetIntArray(key, numbers.ToArray());
            else if (value is IEnumerable<string> texts) PlayerPrefs.SetString(key, string.Join("|", texts));
            else if (value is List<int>[] slots)
            {
                // Each skill slot gets its own key with the slot number appended, such as
                // save0Npc_SkillLevel0.
                for (int i = 0; i < slots.Length; i++) PlayerPrefsX.SetIntArray(key + i, slots[i].ToArray());
            }
            else PlayerPrefs.SetString(key, value.ToString());
        }
    }
}
