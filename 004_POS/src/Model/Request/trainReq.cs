/*
 * Recharge request with a payment URL, an amount string and a list of commodity items; the request
 * class is internal, while CommodityItem is public.
 */
using System.Collections.Generic;

namespace POS.Model.Request
{
    /// <summary>
    /// 充值补贴
    /// </summary>
    class TrainReq
    {
        /// <summary>
        /// 扫码订单支付(微信或支付宝付款)URL
        /// </summary>
        public string QRCODE_URL { get; set; }
        /// <summary>
        /// 充值金额（大于0）
        /// </summary>
        public string TRAIN_MONEY { get; set; }
        /// <summary>
        /// 支付后推送订单信息(问号传值，格式如下)
        /// </summary>
        public List<CommodityItem> commodity { get; set; }

    }
    /// <summary>
    /// Id, name and price are all strings, with no numeric typing.
    /// </summary>
    public class CommodityItem
    {
        public string CI_ID { get; set; }
        public string CI_NAME { get; set; }
        public string CI_PRICE { get; set; }
    }
}
