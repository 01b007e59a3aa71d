/*
 * Request bodies that carry one exception log entry from a machine, and the machine's own clock
 * reading, each held as plain strings.
 */
namespace POS.Model.Request
{
    /// <summary>
    /// 日志
    /// </summary>
    public class loggerReq
    {
        /// <summary>
        /// 异常日志记录表
        /// </summary>
        public string MACHINE_NO { get; set; }
        public string EXCEPTION_LOGGER { get; set; }
        public string EXCEPTION_LEVEL { get; set; }
        public string CREATETIME { get; set; }
        public string CLIENT_CODE { get; set; }
        public string STORE_CODE { get; set; }

       
    }
    /// <summary>
    /// Holds the machine time only as text; nothing here parses or checks its format.
    /// </summary>
    public class loggerReq2
    {
        /// <summary>
        /// 对比服务器点餐机的时间误差
        /// </summary>

        public string machine_DateTime { get; set; }

    }
}
