/*
 * Keeps process-wide cash-register state in static members that every caller shares: product
 * lists, room ids, states and info, billing, staff, store and discount records, the current order,
 * payment-type labels, and paging and timer counters. Initialization must run before the
 * collections and records are read, because until then they are null. Each call replaces them with
 * new empty instances, so references taken earlier still point to the old objects. The flags,
 * strings, login data, tray records and int counters are not touched by Initialization and keep
 * their previous values.
 */
using POS.Model.MySQL;
using POS.Model.Response;
using System.Collections.Generic;

namespace POS.Model.Models
{
    /// <summary>
    /// 全局变量
    /// </summary>
    public class CashRegisterVariable
    {
        /// <summary>
        /// 对全局变量初始化
        /// </summary>
        public static void Initialization()
        {
            commoditys = new List<commodity_record>();
            commoditysAll = new List<commodity_record>();
            listID = new List<string>();
            listState = new List<States>();
            // Starts empty, so reading a key that was never added through the indexer throws
            // KeyNotFoundException; lookups by id need TryGetValue or ContainsKey.
            tf_chipinfoMap = new Dictionary<string, tf_chipinfo>();
            mealtimes = new tf_mealtimes();
            tf_Meter_Record = new tf_meter_record();
            tf_Userinfo = new tf_userinfo();
            store_Config = new store_config();
            tf_Store_Record = new tf_store_record();
            tf_Discount_Record = new tf_discount_record();
            tf_Meter_Config_Record = new tf_meter_config_record();
            orderList = new List<commodities>();
            // Maps payment code strings to display labels. Codes 5, 6 and 7 have no entry, so
            // payType["5"] throws KeyNotFoundException, while payType["2"] returns its label. A
            // repeated Initialization rebuilds the map and drops any entries added at runtime.
            payType = new Dictionary<string, string> { { "0", "现金" }, { "1", "会员卡" }, { "2", "微信" }, { "3", "支付宝" }, { "4", "银行卡" }, { "8", "培训人员" }, { "9", "外包人员" } };
            // Starts as a commodities with default fields (zero prices and quantity, false flags,
            // null strings) rather than null.
            fixedPrice = new commodities();
            MergeOrderList = new List<string>();
        }

        /// <summary>
        /// 商品列表
        /// </summary>
        public static List<commodity_record> commoditys { get; set; }

        /// <summary>
        /// 所有商品
        /// </summary>
        public static List<commodity_record> commoditysAll { get; set; }

        /// <summary>
        /// 房间id列表
        /// </summary>
        public static List<string> listID { get; set; }

        /// <summary>
        /// 房间状态列表
        /// </summary>
        public static List<States> listState { get; set; }

        /// <summary>
        /// 房间信息
        /// </summary>
        public static Dictionary<string, tf_chipinfo> tf_chipinfoMap { get; set; }

        /// <summary>
        /// 临房限定时间、超时收费设置
        /// </summary>
        public static tf_mealtimes mealtimes { get; set; }

        /// <summary>
        /// 计费信息
        /// </summary>
        public static tf_meter_record tf_Meter_Record { get; set; }

        /// <summary>
        /// 员工信息
        /// </summary>
        public static tf_userinfo tf_Userinfo { get; set; }

        /// <summary>
        /// 门店信息
        /// </summary>
        public static store_config store_Config { get; set; }

        /// <summary>
        /// 门店折扣信息
        /// </summary>
        public static tf_store_record tf_Store_Record { get; set; }

        /// <summary>
        /// 会员折扣信息
        /// </summary>
        public static tf_discount_record tf_Discount_Record { get; set; }

        /// <summary>
        /// 计费信息
        /// </summary>
        public static tf_meter_config_record tf_Meter_Config_Record { get; set; }

        /// <summary>
        /// 商品列表
        /// </summary>
        public static List<commodities> orderList { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public static Dictionary<string, string> payType { get; set; }

        /// <summary>
        /// 定价出售状态
        /// </summary>
        public static bool fixedPriceState { get; set; }

        /// <summary>
        /// 支付后拍照的文件名（单号）
        /// </summary>
        public static string photoName { get; set; }

        /// <summary>
        /// 定价出售
        /// </summary>
        public static commodities fixedPrice { get; set; }
        public static loginData logindata { get; set; }
        public static bool D8State { get; set; }

        public static List<string> MergeOrderList { get; set; }

        /// <summary>
        /// Not set by Initialization, so it stays null until other code assigns it.
        /// </summary>
        public static List<tf_tray_record> tf_Tray_Records { get; set; }
        public static string openFace { get; set; }

        /// <summary>
        /// 查询时，单号和订单单号都可查的标志
        /// </summary>
        public static bool numberState { get; set; }

        /// <summary>
        /// These counters are static fields with initializers rather than properties;
        /// Initialization does not reset them, so their values carry over between calls.
        /// </summary>
        public static int pagecount = 0;//页数

        public static int pagesize = 10;//每页总条数

        public static int refreshSeconds = 0;//结账后或离开收银页后经过的秒数，超过60秒刷新

        public static int paidSeconds = 0;//已支付商品留在列表中的秒数，满60秒删除

        public static int d8UnansweredPolls = 0;//D8读卡器未应答的查询次数
    }
}
