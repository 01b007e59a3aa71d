namespace POS.Model.Request
{
    /// <summary>
    /// 付款查询
    /// </summary>
    public class selectReq
    {
        /// <summary>
        /// clientCode  店家代号
        /// </summary>
        public string clientCode { get; set; }

        /// <summary>
        /// storeCode  店铺号
        /// </summary>
        public string storeCode { get; set; }

        /// <summary>
        /// 1:支付宝 2:微信 3:翼支付
        /// </summary>
        public string payType { get; set; }

        /// <summary>
        /// 二维码id
        /// </summary>
        public string corId { get; set; }
    }
}
