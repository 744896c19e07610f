/*
 * Shows the player school's formation level, with the upgrade panel and its countdown visible only
 * while ZhenState[0] is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Department : MonoBehaviour
{
    public Transform thisUI;

    //阵法等级与升级剩余时间
    public void RefreshZhenInfo()
    {
        thisUI.Find("window/zhen/level").GetComponent<Text>().text = GameData.Schools.ZhenLevel[0].ToString();
        thisUI.Find("window/zhen/upgrade").gameObject.SetActive(GameData.Schools.ZhenState[0] == 1);
        thisUI.Find("window/zhen/upgrade/time").GetComponent<Text>().text = Base.GetCountdown(GameData.Player.ZhenUpgrade_LeftTime);
    }
}
