/*
 * Static helpers over the shared GameData state: counting book pages, computing disciple and
 * school power, formatting countdowns and making weighted random picks.
 */
using System;
using System.Linq;

public class Base
{
    //已收集的一组升仙残页数
    public static int GetAllGodBookCount(int group)
    {
        return GameConfig.Item.GodBook[group].Count(id => GameData.Item[id] > 0);
    }

    //按资质、等级和技能等级计算弟子战力，并更新其门派战力
    public static void SetNpcRealAttribute(int npc)
    {
        GameData.NpcData data = GameData.Npc;
        // Quality 2, level 3 and first skill 1 give 3*100*5 = 1500; the next lines then re-sum
        // every disciple of that school.
        data.Power[npc] = (data.Quality[npc] + 1) * 100 * (1 + data.Level[npc] + data.SkillLevel[0][npc]);
        int school = data.School[npc];
        GameData.Schools.Power[school] = Enumerable.Range(0, data.Power.Count).Where(i => data.School[i] == school).Sum(i => data.Power[i]);
    }

    public static string GetCountdown(float seconds)
    {
        return TimeSpan.FromSeconds(Math.Max(0, (int)seconds)).ToString(@"hh\:mm\:ss");
    }

    public static int GetRandIndexByWeight(int[] weights)
    {
        // Range excludes its max, so weights {30,25,20,15,10} give rand 0..99, and rand 40 returns
        // index 1; all-zero or empty weights return -1.
        int rand = UnityEngine.Random.Range(0, weights.Sum());
        for (int i = 0; i < weights.Length; i++)
        {
            rand -= weights[i];
            if (rand < 0)
            {
                return i;
            }
        }
        return -1;
    }
}
