/*
 * payresultResp returns status fields together with a string data field, a list of Order records,
 * one Pay record and a list of Views line records. Order, Pay and Views all carry COR_ID, which is
 * the only shown link from a payment and its lines back to an order. Most amounts are strings,
 * such as COR_AMOUNT, CDR_MONEY and CCR_ORIGINALAMOUNT, while Pay.CCR_MONEY is a double, so sums
 * need parsing first.
 */
using System.Collections.Generic;

namespace POS.Model.Response
{
    public class payresultResp
    {
        public string code { get; set; }
        public string data { get; set; }
        public string msg { get; set; }
        /// <summary>
        /// order and views are lists while pay is a single object. Callers must handle a null or
        /// empty list, and a null pay.
        /// </summary>
        public List<Order> order { get; set; }
        public Pay pay { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
        public List<Views> views { get; set; }
    }

    public partial class Order
    {
        public string COR_ID { get; set; }
        public long CREATETIME { get; set; }
        /// <summary>
        /// COR_AMOUNT and COR_MONERY are strings here, in contrast to the numeric versions in
        /// Orderjson and OrderJson.
        /// </summary>
        public string COR_AMOUNT { get; set; }
        public string MACHINE_NO { get; set; }
        public string COR_MONERY { get; set; }
        public string U_ID { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string COR_TYPE { get; set; }
        public string COR_STATUS { get; set; }
        public long UPDATETIME { get; set; }
    }

    public partial class Pay
    {
        public string CCR_ID { get; set; }
        public string IC_ID { get; set; }
        /// <summary>
        /// CCR_ORIGINALAMOUNT is a string and CCR_MONEY a double, which is the reverse of CardJson,
        /// where CCR_MONEY is the string.
        /// </summary>
        public string CCR_ORIGINALAMOUNT { get; set; }
        public double CCR_MONEY { get; set; }
        public long CREATETIME { get; set; }
        public string U_ID { get; set; }
        public string COR_ID { get; set; }
        public string MACHINE_NO { get; set; }
        public string CCR_STATUS { get; set; }
        public string CCR_UPLOAD_STATUS { get; set; }
        public string CCR_DATABASE_STATUS { get; set; }
        public string MT_ID { get; set; }
        public string CCR_PAY_TYPE { get; set; }
        public string MI_ID { get; set; }
        public string ACCOUNT_ID { get; set; }
        public string ISM_STATUS { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string PAY_REMARK { get; set; }
        /// <summary>
        /// ELAPSEDTIME is a long here and an int in CardJson, so copying this value into CardJson
        /// needs a cast that can overflow.
        /// </summary>
        public long ELAPSEDTIME { get; set; }
        public string ACCOUNT_TYPE { get; set; }
        public string REFUND_MONEY { get; set; }
        public string REFUND_STATUS { get; set; }
        public string PUSH_REMARK { get; set; }
    }

    public partial class Views
    {
        public string CDR_ID { get; set; }
        public string COR_ID { get; set; }
        public long CREATETIME { get; set; }
        /// <summary>
        /// CDR_UNIT_PRICE, CDR_NUMBER and CDR_MONEY are all strings, and no member checks that
        /// money equals unit price times number. For example, "2.50" and "3" would be expected to
        /// pair with "7.50", but nothing enforces it.
        /// </summary>
        public string CDR_UNIT_PRICE { get; set; }
        public string CDR_NUMBER { get; set; }
        public string CDR_MONEY { get; set; }
        public string CDR_NO { get; set; }
        public string CDR_TYPE { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string DROP_STATUS { get; set; }
    }
}
