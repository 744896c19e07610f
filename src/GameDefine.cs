// 游戏常量
public class GameDefine
{
    public const float PayDiscount = 0.8f;//充值折扣
    public const float awardTime = 600;//广告奖励间隔（秒）
    public const float AdEffect = 0.25f;//看广告缩短等待时间比例

    /// <summary>
    /// Gem costs of the two draw kinds; settings with the 2 suffix belong to the second kind, which
    /// CheckCanChou_Ad uses for any index other than 0.
    /// </summary>
    public const int ChouCostGem = 100;
    public const int ChouCostGem2 = 300;
    public const int Chou_Free_MaxCount = 1;//每日免费次数
    public const int Chou2_Free_MaxCount = 1;
    /// <summary>
    /// Daily limits that GameLogic.CheckCanChou_Ad compares with a per-date PlayerPrefs counter.
    /// </summary>
    public const int Chou_Ad_MaxCount = 5;//每日广告次数
    public const int Chou2_Ad_MaxCount = 3;
    public const int Chou_Ad_Cooldown = 300;//广告冷却（秒）
    public const int Chou2_Ad_Cooldown = 600;
    public const int ChouTime = 60;//抽取冷却（秒）

    public const int MaxStudentNum = 50;
    public const int MaxSaveIndex = 3;
    /// <summary>
    /// GameLogic.Update ticks the cooldown counters once each time this many seconds build up.
    /// </summary>
    public const float perWorldTime = 1f;//世界时间1秒

    public const int reviewAwardMoney = 50000;
    public const int StartGemExchangeMoney = 100;//1仙晶兑换仙石数
    public const float RandomShop_DiscountScale = 0.8f;
}
