/*
 * Static config tables in which the arrays of one class are parallel and share an index:
 * purchases, skill study times by skill and level, shop stock, weighted mystery rewards, and each
 * item's icon, name and quality.
 */
using System.Linq;

// 配置表
public class GameConfig
{
    public class Pay
    {
        /// <summary>
        /// Index 5 is the purchase that UI_Award checks through GameLogic.IsGoodBought(5).
        /// </summary>
        public static string[] IAPID = { "60仙晶", "300仙晶", "680仙晶", "1280仙晶", "3280仙晶", "免广告" };
        public static int[] Cost = { 6, 30, 68, 128, 328, 18 };//元
        public static int[] Discount = { 1, 1, 1, 1, 1, 0 };
        public static int[] IAPParam = { 60, 300, 680, 1280, 3280, 0 };//仙晶
    }

    public class Skill
    {
        /// <summary>
        /// The outer index is the skill and the inner index the study level; values are seconds.
        /// </summary>
        public static float[][] NeedTime = { new float[] { 60, 180, 600 }, new float[] { 120, 360, 1200 }, new float[] { 90, 270, 900 }, new float[] { 150, 450, 1500 } };
        public static int[] Type = { 0, 0, 1, 1 };
        public static int[] NameId = { 2100, 2101, 2102, 2103 };
    }

    public class ManagementStudy
    {
        public static float[] NeedTime = { 300, 900, 1800 };
    }

    public class Zhen
    {
        public static float[] NeedTime = { 600, 1800, 3600, 7200 };//按阵法等级
    }

    public class Scene
    {
        public static int[] NameId = { 2200, 2201, 2202 };
    }

    public class Mystery
    {
        /// <summary>
        /// The weights sum to 100 and are meant for Base.GetRandIndexByWeight.
        /// </summary>
        public static int[] Weight = { 30, 25, 20, 15, 10 };
        public static int[] Type = { 0, 0, 0, 2, 2 };//0物品 2仙石
        public static int[] Param01 = { 3, 4, 0, 5000, 20000 };//物品id或仙石数
        public static int[] Param02 = { 2, 1, 1, 0, 0 };//物品数量
    }

    public class RandomShop
    {
        public static int[] ItemId = { 0, 1, 2, 3, 4, 38 };
        public static int[] Count = { 1, 1, 1, 5, 2, 1 };
        public static int[] Price = { 200, 200, 200, 50, 80, 300 };
    }

    public class Item
    {
        //图标0、1为仙晶、仙石
        public static int[] IconId = Enumerable.Range(2, 42).ToArray();
        /// <summary>
        /// IconId (2..43), NameId (2000..2041) and Quality each hold 42 entries, and GameData.Item
        /// is sized from IconId.
        /// </summary>
        public static int[] NameId = Enumerable.Range(2000, 42).ToArray();
        public static int[] Quality = { 3, 3, 3, 1, 2, 3, 0, 1, 1, 0, 2, 2, 1, 4, 0, 1, 1, 2, 3, 3, 0, 1, 2, 3, 3, 4, 2, 2, 1, 2, 2, 3, 1, 1, 2, 3, 2, 1, 4, 3, 4, 3 };
        /// <summary>
        /// Each inner array is one group of item ids, which Base.GetAllGodBookCount counts.
        /// </summary>
        public static int[][] GodBook = { new int[] { 0, 1, 2 } };//升仙残页
    }
}
