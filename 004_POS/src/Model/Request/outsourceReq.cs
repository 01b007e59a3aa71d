/*
 * Request body bundling a scan-to-pay URL and a recharge amount with the card, order and detail
 * records of one consumption.
 */
using POS.Model.MySQL;
using System.Collections.Generic;

namespace POS.Model.Request
{
    /// <summary>
    /// 外接请求参数
    /// </summary>
    public class outsourceReq
    {
        /// <summary>
        ///扫码订单支付(微信或支付宝付款)URL
        /// </summary>
        public string QRCODE_URL { get; set; }
        /// <summary>
        ///充值金额（大于0）
        /// </summary>
        public string TRAIN_MONEY { get; set; }

        /// <summary>
        /// 备份
        /// </summary>
        public tf_consume_card_record tf_consume_card_record { get; set; }

        /// <summary>
        /// Unlike in onlineReq, this list is not initialized, so it stays null until set.
        /// </summary>
        public List<tf_consume_details_record> tf_consume_details_record { get; set; }

        public tf_consume_order_record tf_consume_order_record { get; set; }

    }
}
