/*
 * Applies a reward list to GameData and then opens the reward window with the same list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager
{
    //奖励：-1仙晶，-2仙石，其余放入背包
    public static void GetReward(List<int[]> items)
    {
        foreach (int[] item in items)
        {
            if (item[0] == -1)
            {
                GameData.SetGem(item[1]);
            }
            else if (item[0] == -2)
            {
                GameData.SetMoney(item[1]);
            }
            else
            {
                // Each entry is {id, count}, so {3, 2} adds two of item 3 to the backpack.
                GameData.Item[item[0]] += item[1];
            }
        }
        GameObject.Find("Game").GetComponent<UI_Reward>().OpenWindow(items);
    }
}
