/*
 * Shows the purchase window. Each pre-built row in the list grid is priced from GameConfig.Pay and
 * switched between a buy button and a bought marker, with an optional discounted price. An
 * exchange panel turns gems into money through a slider. Start caches the list and exchange
 * transforms, so the open methods rely on it having run first. While the window is visible, Update
 * calls UpdateUI every half second; this re-reads purchase state and also refreshes the gem and
 * money totals on the exchange panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Pay : MonoBehaviour
{
    public Transform thisUI;
    Transform list;
    Transform exchange;//兑换
    float timekeeping;

    public void OpenWindow()
    {
        LoadData();
        // Every plain open hides the exchange panel; OpenWindow2 opens the window and then shows
        // the panel.
        CloseExchangeUI();
        thisUI.gameObject.SetActive(true);
    }

    public void OpenWindow2()
    {
        OpenWindow();
        OpenExchangeUI();
    }

    public void CloseWindow()
    {
        thisUI.gameObject.SetActive(false);
    }

    void LoadData()
    {
        UpdateUI();
    }

    void DealWithData()
    {
        foreach (Transform transform in list)
        {
            int ID = transform.GetComponent<OptionData>().ID;
            if (ID != -99)
            {
                Destroy(transform.gameObject);
            }
        }
    }


    public void UpdateUI()
    {
        // The discount applies only when this preference holds exactly "1". The banner shows
        // PayDiscount times ten with no decimals, so a factor of 0.8 would show 8.
        if (PlayerPrefs.GetString("Dea_Xianxia_PayDiscount") == "1")
        {
            thisUI.Find("window/tip_discount").gameObject.SetActive(true);
            thisUI.Find("window/tip_discount/num").GetComponent<Text>().text = (GameDefine.PayDiscount * 10).ToString("f0");//打印折扣比例
        }
        else
        {
            thisUI.Find("window/tip_discount").gameObject.SetActive(false);
        }

        // Rows whose OptionData ID is -99 are skipped. Every other ID indexes the GameConfig.Pay
        // arrays and is checked with GameLogic.IsGoodBought.
        foreach (Transform transform in list)
        {
            int ID = transform.GetComponent<OptionData>().ID;
            if (ID != -99)
            {
                if (!GameLogic.IsGoodBought(ID))
                {
                    // A row shows the old and new price pair only if the global discount is on and
                    // that item's Discount entry is 1. The new price is truncated, so a cost of 30
                    // at 0.8 gives 24.
                    if (PlayerPrefs.GetString("Dea_Xianxia_PayDiscount") == "1" && GameConfig.Pay.Discount[ID] == 1)
                    {
                        transform.Find("btn_iap/price").gameObject.SetActive(false);
                        transform.Find("btn_iap/discount/old").GetComponent<Text>().text = GameConfig.Pay.Cost[ID].ToString() + "元";
                        transform.Find("btn_iap/discount/new").GetComponent<Text>().text = ((int)(GameConfig.Pay.Cost[ID] * GameDefine.PayDiscount)).ToString() + "元";
                        transform.Find("btn_iap/discount").gameObject.SetActive(true);
                    }
                    else
                    {
                        transform.Find("btn_iap/price").GetComponent<Text>().text = GameConfig.Pay.Cost[ID].ToString() + "元";
                        transform.Find("btn_iap/price").gameObject.SetActive(true);
                        transform.Find("btn_iap/discount").gameObject.SetActive(false);
                    }
                    transform.Find("btn_iap").gameObject.SetActive(true);
                    transform.Find("bought").gameObject.SetActive(false);

                }
                else
                {
                    transform.Find("btn_iap").gameObject.SetActive(false);
                    transform.Find("bought").gameObject.SetActive(true);
                    // For ID 1 the bought marker is hidden too, so once bought the row shows
                    // neither a buy button nor a marker.
                    if (ID == 1)
                    {
                        transform.Find("bought").gameObject.SetActive(false);
                    }
                }
                // The row with ID 5 is visible only while the ADState preference is "1", whether
                // it is bought or not.
                if (ID == 5)
                {
                    if (PlayerPrefs.GetString("Dea_Xianxia_ADState") == "1")
                    {
                        transform.gameObject.SetActive(true);
                    }
                    else
                    {
                        transform.gameObject.SetActive(false);
                    }
                }
            }
        }

        UpdateMoney();
    }


    #region 兑换
    public void OpenExchangeUI()
    {
        InitExchange();
        UpdateExchange(0);
        exchange.gameObject.SetActive(true);
    }

    public void CloseExchangeUI()
    {
        exchange.gameObject.SetActive(false);
    }

    /// <summary>
    /// The slider range is reset to run from zero to the player's current gem count, so one
    /// exchange can never spend more gems than the player holds. Reopening after an exchange picks
    /// up the new total.
    /// </summary>
    void InitExchange()
    {
        exchange.Find("img_back/Slider").GetComponent<Slider>().value = 0;
        exchange.Find("img_back/Slider").GetComponent<Slider>().minValue = 0;
        exchange.Find("img_back/Slider").GetComponent<Slider>().maxValue = GameData.Player.Gem;
        // The rate text uses the same product as GetPerMoney, money scale times
        // StartGemExchangeMoney, truncated to int.
        exchange.Find("img_back/scaletip").GetComponent<Text>().text = string.Format(LanguageBase.GetString(414),(int)(GameData.GetMoneyScale() * GameDefine.StartGemExchangeMoney));
    }

    void UpdateMoney()
    {
        exchange.Find("img_back/gem/num").GetComponent<Text>().text = GameData.Player.Gem.ToString();
        exchange.Find("img_back/money/num").GetComponent<Text>().text = GameData.Player.Money.ToString();

    }

    void UpdateExchange(int gem)
    {
        // Zero gems hides the change labels and their sign markers, so an untouched slider shows
        // only the totals.
        if (gem == 0)
        {
            exchange.Find("img_back/gem/change").gameObject.SetActive(false);
            exchange.Find("img_back/gem/-").gameObject.SetActive(false);
            exchange.Find("img_back/money/change").gameObject.SetActive(false);
            exchange.Find("img_back/money/+").gameObject.SetActive(false);
        }
        else
        {
            exchange.Find("img_back/gem/change").gameObject.SetActive(true);
            exchange.Find("img_back/gem/-").gameObject.SetActive(true);
            exchange.Find("img_back/money/change").gameObject.SetActive(true);
            exchange.Find("img_back/money/+").gameObject.SetActive(true);

            exchange.Find("img_back/gem/change").GetComponent<Text>().text = gem.ToString();
            // The cast to long keeps gem times rate from overflowing int before formatting.
            exchange.Find("img_back/money/change").GetComponent<Text>().text = GameTip.GetPopularMoneyNumber(((long)gem * GetPerMoney()).ToString());
        }
    }

    public void OnExchange()
    {
        // Called as the slider moves; the float value is truncated toward zero.
        int value = (int)exchange.Find("img_back/Slider").GetComponent<Slider>().value;
        UpdateExchange(value);
    }

    /// <summary>
    /// Deducts the slider's gem count and credits gem times GetPerMoney, so 50 gems at a rate of
    /// 1000 add 50000 money. OpenExchangeUI then resets the slider to zero with the new maximum,
    /// and UpdateMoney redraws the totals.
    /// </summary>
    public void Exchange()
    {
        int gem = (int)exchange.Find("img_back/Slider").GetComponent<Slider>().value;
        GameData.SetGem(-gem);
        GameData.SetMoney((long)gem * GetPerMoney());
        OpenExchangeUI();
        UpdateMoney();
    }

    /// <summary>
    /// Money per gem, truncated after scaling, so a base of 100 with a scale of 1.5 gives 150.
    /// </summary>
    int GetPerMoney()
    {
        return (int)(GameDefine.StartGemExchangeMoney * GameData.GetMoneyScale());
    }
    #endregion

    void Start()
	{
        list = thisUI.Find("window/list/grid");
        exchange = thisUI.Find("window/exchange");
    }

	void Update ()
	{
        if (!thisUI.gameObject.activeSelf)
        {
            return;
        }
        // timekeeping grows only while the window is visible and resets at each refresh, which
        // limits UpdateUI to about two calls per second.
        timekeeping += Time.deltaTime;
        if (timekeeping >= 0.5f)
        {
            timekeeping = 0;
            UpdateUI();
        }
    }
}
