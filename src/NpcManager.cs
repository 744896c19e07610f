/*
 * Creates a disciple with a random two-part name, appends it to every parallel list in
 * GameData.Npc, and computes its power.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcManager
{
    static string[] surnames = { "李", "王", "张", "韩", "林", "萧", "叶", "陈" };
    static string[] names = { "立", "青云", "羽", "尘", "长风", "明月", "清", "玄" };

    //新增弟子，返回其序号
    public static int CreateNpc(int quality, int level, int school = 0)
    {
        GameData.NpcData data = GameData.Npc;
        data.Name.Add(surnames[Random.Range(0, surnames.Length)] + names[Random.Range(0, names.Length)]);
        data.Quality.Add(quality);
        data.Level.Add(level);
        data.School.Add(school);
        data.Power.Add(0);
        // Every list must gain an entry before SetNpcRealAttribute runs, because it reads all of
        // them at the new index.
        foreach (List<int> slot in data.SkillLevel)
        {
            slot.Add(0);
        }
        int npc = data.Name.Count - 1;
        Base.SetNpcRealAttribute(npc);
        return npc;
    }
}
