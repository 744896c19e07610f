/*
 * Fills in and shows a window with one disciple's name, quality, level and power.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_NpcInfo : MonoBehaviour
{
    public Transform thisUI;

    //显示一名弟子
    public void OpenWindow2(int npc)
    {
        // npc indexes the parallel lists in GameData.Npc, and an index outside them throws.
        thisUI.Find("window/name").GetComponent<Text>().text = GameData.Npc.Name[npc];
        thisUI.Find("window/quality/num").GetComponent<Text>().text = GameData.Npc.Quality[npc].ToString();
        thisUI.Find("window/level/num").GetComponent<Text>().text = GameData.Npc.Level[npc].ToString();
        thisUI.Find("window/power/num").GetComponent<Text>().text = GameData.Npc.Power[npc].ToString();
        thisUI.gameObject.SetActive(true);
    }
}
