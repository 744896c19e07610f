/*
 * Covers the payment flow between the game and the Android SDK, which is seen through the text the
 * stub writes to `output`. Purchases go out as "pay(order, goods, name, cents)" calls and come
 * back as "PaySuccess order/callback/goods" commands. Each known goods id is credited once per
 * order id, and the result is saved. The pay window and the gem-to-money exchange panel are
 * checked through their UI text under the `Goods` and `Exchange` paths.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PayTests : GameTest
{
    const string Goods = "Canvas/UI/UI_Pay/window/list/grid/goods";
    const string Exchange = "Canvas/UI/UI_Pay/window/exchange/img_back/";

    [Fact]
    public void ClickToPayAsksTheSdkForThePriceInCentsAndShowsTheUnpaidAnswer()
    {
        Run("Pay ClickToPay 2", "Loading GetPayDiscountState 1");
        GameObject.Find("Canvas/UI/buy_mask").SetActive(true);
        Run("Pay ClickToPay 2", "Pay ClickToPay 5");
        // Goods 2 costs 6800 cents at first and 5400 once the discount state is set; goods 5 costs
        // 1800. The leading number is the generated order id.
        Assert.Matches(@"Android pay\(\d+, 2, 680仙晶, 6800\)[\s\S]*pay\(\d+, 2, 680仙晶, 5400\)[\s\S]*pay\(\d+, 5, 免广告, 1800\)", output.ToString());
        Assert.Equal("支付失败", Msg);
        // The stubbed SDK answers unpaid, so a failure message shows and the buy mask is hidden
        // again.
        Assert.False(Shown("Canvas/UI/buy_mask"));

        GameObject.Find("Canvas/UI/buy_mask").SetActive(true);
        Run("Pay CancelPay");
        Assert.False(Shown("Canvas/UI/buy_mask"));
    }

    [Fact]
    public void APaidOrderGivesItsGemsOnceAndSaves()
    {
        Run("Pay PaySuccess 1001/callback/1");
        // Goods 1 adds 300 gems to both the current and total counts and raises the recharge total
        // by 30.
        Assert.Equal((300, 300L, 30), (GameData.Player.Gem, GameData.Player.AllGem, PlayerPrefs.GetInt("recharge")));
        Assert.Equal("yes", PlayerPrefs.GetString("SaveIndex-0"));
        Assert.Equal(("支付成功", "300仙晶 购买成功"), (Msg, Tip));

        // Repeating order 1001 is ignored because it is in the paid record, and goods ids 6, -1
        // and x are rejected.
        Run("Pay PaySuccess 1001/callback/1", "Pay PaySuccess 1002/callback/6", "Pay PaySuccess 1003/callback/-1", "Pay PaySuccess 1004/callback/x");
        Assert.Equal((300, 30), (GameData.Player.Gem, PlayerPrefs.GetInt("recharge")));
        // Only orders that delivered are recorded.
        Assert.Equal(new[] { "1001" }, GameData.Player.PayedOrderRecord);
    }

    [Fact]
    public void PayingForGoodsFiveRemovesTheAdsOnce()
    {
        Run("Pay PaySuccess 7/callback/5", "Pay PaySuccess 8/callback/5");
        Assert.True(GameLogic.IsGoodBought(5));
        Assert.True(GameObject.Find("Canvas/UI/UI_Award/window/btn_getaward").activeSelf);
        // Goods 5 grants no gems, and a second order for it adds nothing: the recharge total is
        // 18, not 36.
        Assert.Equal((0, 18), (GameData.Player.Gem, PlayerPrefs.GetInt("recharge")));
    }

    [Fact]
    public void BuDanAsksTheSdkForUndeliveredOrdersAfterThreeSeconds()
    {
        Run("wait 2.5");
        Assert.DoesNotContain("Android BuDan()", output.ToString());
        Run("wait 0.5");
        // The request for undelivered orders is sent three seconds after start and not before.
        Assert.Contains("Android BuDan()", output.ToString());
    }

    [Fact]
    public void ThePayWindowShowsPricesDiscountsAndBoughtGoods()
    {
        Run("Game UI_Pay.OpenWindow");
        Assert.Equal("68元", Text(Goods + "2/btn_iap/price"));
        // Without the discount state only the plain price shows, and goods 5 is hidden until the
        // ad state is set.
        Assert.False(Shown(Goods + "2/btn_iap/discount") || Shown(Goods + "5") || Shown("Canvas/UI/UI_Pay/window/tip_discount"));

        Run("Loading GetPayDiscountState 1", "Loading GetADState 1", "Pay PaySuccess 1/callback/5", "wait 0.5");
        // With the discount, the old and new prices replace the single price, and the discount tip
        // appears.
        Assert.Equal(("68元", "54元", "8"), (Text(Goods + "2/btn_iap/discount/old"), Text(Goods + "2/btn_iap/discount/new"), Text("Canvas/UI/UI_Pay/window/tip_discount/num")));
        Assert.False(Shown(Goods + "2/btn_iap/price"));
        Assert.True(Shown(Goods + "5/bought"));
        // A bought goods 5 shows its bought mark in place of the buy button.
        Assert.False(Shown(Goods + "5/btn_iap"));
    }

    [Fact]
    public void TheExchangePanelTurnsGemsIntoMoney()
    {
        Run("Pay ExchangeSuccess {1002=500}", "Game UI_Pay.OpenWindow2");
        Assert.True(Shown("Canvas/UI/UI_Pay/window/exchange"));
        Assert.Equal(("1仙晶可兑换100仙石", "500"), (Text(Exchange + "scaletip"), Text(Exchange + "gem/num")));
        // The change labels stay hidden until the slider is moved.
        Assert.False(Shown(Exchange + "gem/change"));

        Run("set " + Exchange + "Slider 900", "Game UI_Pay.OnExchange");
        // A slider value of 900 is held to the 500 gems available, and 500 gems at 100 money each
        // gives 50000, shown in the short form.
        Assert.Equal(("500", "5万"), (Text(Exchange + "gem/change"), Text(Exchange + "money/change")));

        Run("set " + Exchange + "Slider 100", "Game UI_Pay.Exchange");
        Assert.Equal((400, 10000L), (GameData.Player.Gem, GameData.Player.Money));
        // Exchanging 100 gems leaves 400 and adds 10000 money, and the slider maximum shrinks to
        // the new gem count.
        Assert.Equal(("400", "10000", 400f), (Text(Exchange + "gem/num"), Text(Exchange + "money/num"), GameObject.Find(Exchange + "Slider").GetComponent<Slider>().maxValue));

        Run("Game UI_Pay.CloseExchangeUI");
        Assert.False(Shown("Canvas/UI/UI_Pay/window/exchange"));
        Run("Game UI_Pay.CloseWindow");
        Assert.False(Shown("Canvas/UI/UI_Pay"));
    }
}
