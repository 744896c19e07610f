/*
 * Displays a reward popup for a list of {itemID, count} pairs. Repeated item IDs are merged into
 * one row each, and a template row is cloned per result. Each row's OptionData ID is the item ID,
 * which ViewItem passes straight to the item info window. The popup's audio is unmuted only when
 * the SoundOn preference is "yes".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Reward : MonoBehaviour
{
    public Transform thisUI;

    public Transform Game;

    Transform itemList;

    List<int[]> items = new List<int[]>();

    public void OpenWindow(List<int[]> items_)
    {
        items = items_;
        DealWithData();
        LoadData();
        if(PlayerPrefs.GetString("SoundOn") == "yes")
        {
            thisUI.Find("window").GetComponent<AudioSource>().mute = false;
        }
        
        thisUI.gameObject.SetActive(true);
    }

    public void CloseWindow()
    {
        thisUI.gameObject.SetActive(false);
        DealWithData();
    }

    void LoadData()
    {
        // Merging copies pairs into new arrays, so the caller's arrays keep their counts. For
        // example {3,2},{5,1},{3,4} becomes {3,6},{5,1}, in first-seen order.
        List<int[]> itemsShow = new List<int[]>();
        for (int i = 0; i < items.Count; i++)
        {
            // This branch just adds the first pair; with an empty list the inner search would find
            // nothing and add it the same way.
            if (itemsShow.Count == 0)
            {
                itemsShow.Add(new int[2] { items[i][0], items[i][1] });
            }
            else
            {
                bool merge = false;
                for (int j = 0; j < itemsShow.Count; j++)
                {
                    if (itemsShow[j][0] == items[i][0])
                    {
                        itemsShow[j][1] += items[i][1];
                        merge = true;
                        break;
                    }
                }
                if (!merge)
                {
                    itemsShow.Add(new int[2] { items[i][0], items[i][1] });
                }
            }
        }
        for (int i = 0; i < itemsShow.Count; i++)
        {
            int itemID = itemsShow[i][0];
            int count = itemsShow[i][1];

            Transform transform = Instantiate(itemList.Find("child"));
            transform.SetParent(itemList, false);
            transform.GetComponent<OptionData>().ID = itemID;
            transform.name = itemID.ToString();

            Sprite sp;
            string name = string.Empty;

            // IDs -1 and -2 are not item table entries; they take the first two icons and an empty
            // name. Any other ID indexes GameConfig.Item.
            if (itemID == -1)
            {
                sp = GameLogic.Icons[0];
                name = string.Empty;
            }
            else if (itemID == -2)
            {
                sp = GameLogic.Icons[1];
                name = string.Empty;
            }
            else
            {
                sp = GameLogic.Icons[GameConfig.Item.IconId[itemID]];
                name = LanguageBase.GetString(GameConfig.Item.NameId[itemID]);
            }

            transform.Find("icon").GetComponent<Image>().sprite = sp;
            transform.Find("count").GetComponent<Text>().text = count.ToString();
            transform.Find("name").GetComponent<Text>().text = name;

            // Coloring applies to the whole row and uses the raw item ID, including -1 or -2.
            GameTip.ColorItemBack(itemID, transform.gameObject);

            transform.gameObject.SetActive(true);
        }
    }

    void DealWithData()
    {
        foreach (Transform transform in itemList)
        {
            int ID = transform.GetComponent<OptionData>().ID;
            if (ID != -99)
            {
                Destroy(transform.gameObject);
            }
        }
    }

    public void ViewItem(GameObject obj)
    {
        int ID = obj.GetComponent<OptionData>().ID;
        Game.GetComponent<UI_ItemInfo>().OpenWindow_T(ID);
    }
    // Use this for initialization
    void Start()
    {
        // The grid must be cached before OpenWindow runs, since LoadData and DealWithData both use
        // it.
        itemList = thisUI.Find("window/img_back/grid");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
