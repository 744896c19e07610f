/*
 * Lists a fixed shop defined by the parallel ItemId, Count and Price arrays of
 * GameConfig.RandomShop, cloning a template row for each index. Using a row's buy button charges
 * gems. Each row's OptionData ID holds its array index, which ViewItem and Buy read back to find
 * the item. Opening and closing both clear the generated rows, and a purchase reopens the window
 * to rebuild them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_RandomShop : MonoBehaviour
{
    public Transform thisUI;
    public Transform Game;

    Transform Info;
    Transform ItemList;
    private void Start()
    {
        Info = thisUI.Find("window/img_back");
        ItemList = thisUI.Find("window/img_back/scroll/grid");
    }
    public void OpenWindow()
    {
        // Old rows are cleared first so that repeated opens do not stack duplicate rows.
        DealWithData();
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
        for (int i = 0; i < GameConfig.RandomShop.ItemId.Length; i++)
        {
            int itemID = GameConfig.RandomShop.ItemId[i];
            int num = GameConfig.RandomShop.Count[i];

            // The template named child is cloned. The clone stores its array index as its ID,
            // which is never -99, so DealWithData removes it later.
            Transform transform = Instantiate(ItemList.Find("child"));
            transform.SetParent(ItemList, false);
            transform.GetComponent<OptionData>().ID = i;

            transform.Find("icon").GetComponent<Image>().sprite = GameLogic.Icons[GameConfig.Item.IconId[itemID]];
            transform.Find("count").GetComponent<Text>().text = num.ToString();
            transform.Find("btn_buy/cost").GetComponent<Text>().text =GameConfig.RandomShop.Price[i].ToString();

            // A count of one or less is hidden, so single items show no number.
            if (num <= 1)
            {
                transform.Find("count").gameObject.SetActive(false);
            }

            GameTip.ColorItemBack(itemID, transform.Find("Image").gameObject);

            transform.gameObject.SetActive(true);
        }

        Info.gameObject.SetActive(true);
    }
    void DealWithData()
    {
        foreach (Transform transform in ItemList)
        {
            int ID = transform.GetComponent<OptionData>().ID;
            if (ID != -99)
            {
                Destroy(transform.gameObject);
            }
        }
    }

    //折扣价格
    int GetDisCountPrice(int index)
    {
        return (int)(GameConfig.RandomShop.Price[index]* GameDefine.RandomShop_DiscountScale);
    }

    public void ViewItem(GameObject obj)
    {
        int ID = obj.GetComponent<OptionData>().ID;
        int itemID = GameConfig.RandomShop.ItemId[ID];
        Game.GetComponent<UI_ItemInfo>().OpenWindow_T(itemID);
    }

    public void Buy(GameObject obj)
    {
        int ID = obj.GetComponent<OptionData>().ID;
        int cost = GameConfig.RandomShop.Price[ID];
        // A price equal to the gem count is allowed; only a higher price shows the shortage
        // message.
        if(cost > GameData.Player.Gem)
        {
            GameTip.SystemMsg(LanguageBase.GetString(832));//元宝不足
            return;
        }
        GameData.SetGem(-cost);
        int itemID = GameConfig.RandomShop.ItemId[ID];
        int itemCount = GameConfig.RandomShop.Count[ID];
        // The reward call takes a list of {itemID, count} pairs; here the list holds one pair.
        List<int[]> itemList = new List<int[]>();
        itemList.Add(new int[2] { itemID, itemCount });

        ItemManager.GetReward(itemList);
        GameTip.SystemMsg(LanguageBase.GetString(991));//购买成功
        OpenWindow();
    }

    void Update()
    {

    }
}
