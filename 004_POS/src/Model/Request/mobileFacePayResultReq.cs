/*
 * Models a face-payment result: a code and a message, a nested data payload, and a method field,
 * with the payload created up front.
 */
namespace POS.Model.Request
{
    /// <summary>
    /// 刷脸登录开卡扣费
    /// </summary>
    public class MobileFacePayResultReq
    {
        /// <summary>
        /// Creating data here means a new instance never starts with a null payload, only getting
        /// one if a caller assigns null.
        /// </summary>
        public MobileFacePayResultReq()
        {
            data = new MobileFacePayResultData();
        }
        public string code { get; set; }
        public string message { get; set; }

        public MobileFacePayResultData data { get; set; }

        /// <summary>
        /// 必须  终端上传刷脸消费时需入参batchconsume
        /// </summary>
        public string method { get; set; }


    }
    public class MobileFacePayResultData
    {
        public string type { get; set; }
        public int amount { get; set; }
        public int balance { get; set; }
        public int cash_money { get; set; }
        public int cash_change { get; set; }
        public string user_name { get; set; }
        public string user_type { get; set; }
    }
}
