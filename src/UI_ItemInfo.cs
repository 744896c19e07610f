/*
 * Fills in and shows the detail window for one backpack item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ItemInfo : MonoBehaviour
{
    public Transform thisUI;

    //查看物品（仙晶、仙石没有物品信息）
    public void OpenWindow_T(int item)
    {
        // Negative ids are the gem and money codes used by ItemManager, and they have no entry
        // here.
        if (item < 0)
        {
            return;
        }
        // IconId skips icons 0 and 1, which are kept for gem and money.
        thisUI.Find("window/icon").GetComponent<Image>().sprite = GameLogic.Icons[GameConfig.Item.IconId[item]];
        thisUI.Find("window/name").GetComponent<Text>().text = LanguageBase.GetString(GameConfig.Item.NameId[item]);
        thisUI.Find("window/count/num").GetComponent<Text>().text = GameData.Item[item].ToString();
        thisUI.gameObject.SetActive(true);
    }
}
