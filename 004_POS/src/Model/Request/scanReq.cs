namespace POS.Model.Request
{
    /// <summary>
    /// 扫码
    /// </summary>
    public class scanReq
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
        /// authCode  付款码
        /// </summary>
        public string authCode { get; set; }
        /// <summary>
        /// 订单号（订单表主键或充值流水）
        /// </summary>
        public string requestNum { get; set; }
        /// <summary>
        /// transamt  付款金额
        /// </summary>
        public string transamt { get; set; }
    }
}
