/*
 * Request bodies exchanged with the sync service. inlineReq carries consume records as the tf_
 * model types. cardData, orderData and detailsData copy those types field by field, but their
 * timestamp fields hold numbers (long) instead of strings. MachineReq reports a task result
 * together with rows shaped like tableResp.data, and selectReq names the client, store, pay type
 * and order that a re-upload asks for.
 */
using SynchroData.Model.MySQL;
using System.Collections.Generic;

namespace SynchroData.Model.Request
{
    /// <summary>
    /// 数据内联接口的数据结构
    /// </summary>
    public class inlineReq
    {
        /// <summary>
        /// All three lists start empty, so callers can Add without a null check. A fresh instance
        /// holds zero records of each kind.
        /// </summary>
        public List<tf_consume_card_record> card = new List<tf_consume_card_record>();//刷卡记录表数据
        public List<tf_consume_order_record> order = new List<tf_consume_order_record>();//消费记录表数据
        public List<tf_consume_details_record> details = new List<tf_consume_details_record>();//消费明细表数据
    }
    /// <summary>
    /// 充值记录表数据
    /// </summary>
    public class cardData
    {
        /// <summary>
        /// Same names and order as tf_consume_card_record. Only CREATETIME, CCR_DATABASE_TIME and
        /// LAST_REFUND_TIME differ: they are long here and string there. CCR_UPLOAD_TIME stays a
        /// string.
        /// </summary>
        public string CCR_ID {get; set;}
        public string IC_ID { get; set; }
        /// <summary>
        /// Not nullable, so a missing amount reads as 0, while CCR_MONEY below can stay null.
        /// </summary>
        public decimal CCR_ORIGINALAMOUNT { get; set; }
        public decimal? CCR_MONEY { get; set; }
        /// <summary>
        /// Because this is a non-nullable long, a missing value becomes 0, and a date string in
        /// this field fails Newtonsoft deserialization.
        /// </summary>
        public long CREATETIME { get; set; }
        public string U_ID { get; set; }
        public string COR_ID { get; set; }
        public string MACHINE_NO { get; set; }
        public string CCR_STATUS { get; set; }
        public string CCR_UPLOAD_STATUS { get; set; }
        public string CCR_UPLOAD_TIME { get; set; }
        public string CCR_DATABASE_STATUS { get; set; }
        public string IC_SERIAL_NUMBER { get; set; }
        public string MT_ID { get; set; }
        public string CCR_PAY_TYPE { get; set; }
        public string MI_ID { get; set; }
        public string ISM_STATUS { get; set; }
        public long CCR_DATABASE_TIME { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string DISCOUNT_MONEY { get; set; }
        public string DISCOUNT_REMARK { get; set; }
        public string PAY_REMARK { get; set; }
        public int? ELAPSEDTIME { get; set; }
        public string ACCOUNT_TYPE { get; set; }
        public string REFUND_MONEY { get; set; }
        public long LAST_REFUND_TIME { get; set; }
        public string REFUND_STATUS { get; set; }
        public string PUSH_REMARK { get; set; }
        public string OPEN_ID { get; set; }
        public string TEMPORARY1 {  get; set; }
        public string TEMPORARY2 {  get; set; }
        public string TEMPORARY3 {  get; set; }
        public string TEMPORARY4 {  get; set; }
       

    }
    /// <summary>
    /// 消费记录表数据
    /// </summary>
    public class orderData
    {
        /// <summary>
        /// Mirrors tf_consume_order_record, with CREATETIME and UPDATETIME as long. It has no
        /// IS_MEMBER field, and EATTIME stays a string.
        /// </summary>
        public string COR_ID { get; set; }
        public long CREATETIME { get; set; }
        public decimal? COR_AMOUNT { get; set; }
        public string MACHINE_NO { get; set; }
        public decimal? COR_MONERY { get; set; }
        public string U_ID { get; set; }
        public string ISM_STATUS { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string COR_TYPE { get; set; }
        public string COR_STATUS { get; set; }
        public long UPDATETIME { get; set; }
        public int? ADDR_ID { get; set; }
        public string DESK_NO { get; set; }
        public string EATTIME { get; set; }

    }
    /// <summary>
    /// 消费明细数据
    /// </summary>
    public class detailsData
    {
        /// <summary>
        /// Mirrors tf_consume_details_record, with only CREATETIME changed to long. COR_ID ties
        /// each detail row to its orderData.
        /// </summary>
        public string CDR_ID { get; set; }
        public string COR_ID { get; set; }
        public long CREATETIME { get; set; }
        public string CDR_UNIT_PRICE { get; set; }
        public string CDR_NUMBER { get; set; }
        public string CDR_MONEY { get; set; }
        public string CDR_NO { get; set; }
        public string CDR_TYPE { get; set; }
        public string ISM_STATUS { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string REMARKS { get; set; }
        public string DROP_STATUS {  get; set; }
        public string CHIP_ID {  get; set; }
    }

    /// <summary>
    /// 档口异常处理结果上报表
    /// </summary>
    public class MachineReq
{
    /// <summary>
    /// long, the same type as tf_machine_task.TASK_ID, so the ID can be copied across without
    /// conversion.
    /// </summary>
    public long TASK_ID { get; set; }
    /// <summary>
    /// One dictionary per result row, with column names as keys and string values. This is the same
    /// shape tableResp.data uses.
    /// </summary>
    public List<Dictionary<string, string>> DATA { get; set; }
    public int EXCE_RESULT { get; set; }
    public string MSG{ get; set; }
}
    /// <summary>
    /// 档口补传数据请求方法
    /// </summary>
    class selectReq
    {
        /// <summary>
        /// With Newtonsoft's default settings these camelCase names are written to JSON exactly as
        /// spelled here.
        /// </summary>
        public string clientCode { get; set; }
        public string storeCode { get; set; }
        public string payType { get; set; }
        public string corId { get; set; }
    }
}
