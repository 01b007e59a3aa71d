namespace POS.Model.Request
{
    /// <summary>
    /// 刷脸登录开卡扣费
    /// </summary>
    public class MobileFaceOpenReq
    {
        /// <summary>
        ///餐品数量
        /// </summary>
        
        public int count { get; set; }

        /// <summary>
        /// 餐品总金额
        /// </summary>
        public int amount { get; set; }
        /// <summary>
        /// 终端上传刷脸消费时需入参batchconsume
        /// </summary>
        public string method { get; set; }

    }
}
