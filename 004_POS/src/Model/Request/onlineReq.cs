using POS.Model.MySQL;
using System.Collections.Generic;

namespace POS.Model.Request
{
    /// <summary>
    /// 联机请求参数
    /// </summary>
    public class onlineReq
    {
        /// <summary>
        /// 消费订单备份
        /// </summary>
        public tf_consume_card_record tf_consume_card_record { get; set; }

        /// <summary>
        /// 消费卡表信息
        /// </summary>
        public tf_consume_order_record tf_consume_order_record { get; set; }

        /// <summary>
        /// 消费明细表
        /// </summary>
        public List<tf_consume_details_record> tf_consume_details_record = new List<tf_consume_details_record>();
    }
}
