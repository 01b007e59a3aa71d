/*
 * outsourceResp carries status fields with three payloads: a CardJson payment record, an outData
 * list of outAccount entries, and an OrderJson order. CardJson keeps a cash group and a subsidy
 * group side by side, along with discount and refund amounts, all as double. CCR_MONEY alone is a
 * string. These types compute nothing, so CASH_MONEY plus SUBSIDY_MONEY is never checked against
 * CCR_MONEY. CardJson and OrderJson use DateTime for CREATETIME, unlike the long timestamps in
 * outAccount.
 */
using System;
using System.Collections.Generic;
namespace POS.Model.Response
{
    public class outsourceResp
    {
        public CardJson cardJson { get; set; }
        public string code { get; set; }
        public outData data { get; set; }
        public string msg { get; set; }
        public OrderJson orderJson { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
    }

    public partial class CardJson
    {
        /// <summary>
        /// The CASH_ and SUBSIDY_ groups mirror each other: each has an account id, a before
        /// amount, an original amount and a money amount.
        /// </summary>
        public string CASH_ACCOUNT_ID { get; set; }
        public double CASH_BEFOREAMOUNT { get; set; }
        public double CASH_MONEY { get; set; }
        public double CASH_ORIGINALAMOUNT { get; set; }
        public double CCR_BEFOREAMOUNT { get; set; }
        public string CCR_DATABASE_STATUS { get; set; }
        public string CCR_ID { get; set; }
        /// <summary>
        /// CCR_MONEY is a string while CCR_BEFOREAMOUNT and CCR_ORIGINALAMOUNT are double, so code
        /// combining them must parse CCR_MONEY first. Pay uses the reverse typing.
        /// </summary>
        public string CCR_MONEY { get; set; }
        public double CCR_ORIGINALAMOUNT { get; set; }
        public string CCR_PAY_TYPE { get; set; }
        public string CCR_STATUS { get; set; }
        public string CCR_UPLOAD_STATUS { get; set; }
        public string CLIENT_CODE { get; set; }
        public string COR_ID { get; set; }
        /// <summary>
        /// This is a DateTime, not the long used in outAccount. If nothing sets it, it keeps
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CREATETIME { get; set; }
        public double DISCOUNT_MONEY { get; set; }
        public string DISCOUNT_REMARK { get; set; }
        /// <summary>
        /// ELAPSEDTIME is an int here but a long in Pay.
        /// </summary>
        public int ELAPSEDTIME { get; set; }
        public string IC_ID { get; set; }
        public string IC_SERIAL_NUMBER { get; set; }
        public string ISM_STATUS { get; set; }
        public string MACHINE_NO { get; set; }
        public string MI_ID { get; set; }
        public string MT_ID { get; set; }
        public string OPEN_ID { get; set; }
        public string PAY_REMARK { get; set; }
        public string PUSH_REMARK { get; set; }
        public double REFUND_MONEY { get; set; }
        public string REFUND_STATUS { get; set; }
        public string STORE_CODE { get; set; }
        public string SUBSIDY_ACCOUNT_ID { get; set; }
        public double SUBSIDY_BEFOREAMOUNT { get; set; }
        public double SUBSIDY_MONEY { get; set; }
        public double SUBSIDY_ORIGINALAMOUNT { get; set; }
        /// <summary>
        /// TEMPORARY1 to TEMPORARY4 are free strings, and no meaning is fixed for them by this
        /// code.
        /// </summary>
        public string TEMPORARY1 { get; set; }
        public string TEMPORARY2 { get; set; }
        public string TEMPORARY3 { get; set; }
        public string TEMPORARY4 { get; set; }
        public string U_ID { get; set; }
    }

    public partial class outAccount
    {
        public string ACCOUNT_ID { get; set; }
        public string ACCOUNT_STATUS { get; set; }
        public string ACCOUNT_TYPE { get; set; }
        /// <summary>
        /// BALANCE is a double here but a string in Account and onlineAccount.
        /// </summary>
        public double BALANCE { get; set; }
        public string CLIENT_CODE { get; set; }
        public long CREATETIME { get; set; }
        public string ISM_STATUS { get; set; }
        public string MEMBER_IMG { get; set; }
        public string MI_ADDR { get; set; }
        public string MI_ID { get; set; }
        public string MI_NAME { get; set; }
        public string MI_NO { get; set; }
        public string MI_PAPERWORK_NO { get; set; }
        /// <summary>
        /// MI_PASSWORD is held as a plain string like every other member of this record.
        /// </summary>
        public string MI_PASSWORD { get; set; }
        public string MI_PHONE { get; set; }
        public string MI_STATUS { get; set; }
        public string MI_TYPE { get; set; }
        public string OPEN_ID { get; set; }
        public string REFUND_STATUS { get; set; }
        public string STORE_CODE { get; set; }
        public string TOTAL_RECHARGE_MONEY { get; set; }
        public long UPDATETIME { get; set; }
        public string U_ID { get; set; }
    }

    public partial class outData
    {
        /// <summary>
        /// account may be null or empty when nothing fills it, so check it before indexing.
        /// </summary>
        public List<outAccount> account { get; set; }
    }

    public partial class OrderJson
    {
        public int ADDR_ID { get; set; }
        public string CLIENT_CODE { get; set; }
        /// <summary>
        /// COR_AMOUNT and COR_MONERY are double here, float in Orderjson and strings in Order.
        /// </summary>
        public double COR_AMOUNT { get; set; }
        public string COR_ID { get; set; }
        public double COR_MONERY { get; set; }
        public string COR_STATUS { get; set; }
        public string COR_TYPE { get; set; }
        public DateTime CREATETIME { get; set; }
        /// <summary>
        /// DESK_NO, EATTIME and ADDR_ID appear only in this order type.
        /// </summary>
        public string DESK_NO { get; set; }
        public string EATTIME { get; set; }
        public string ISM_STATUS { get; set; }
        public string MACHINE_NO { get; set; }
        public string STORE_CODE { get; set; }
        /// <summary>
        /// UPDATETIME defaults to DateTime.MinValue when unset, the same as CREATETIME.
        /// </summary>
        public DateTime UPDATETIME { get; set; }
        public string U_ID { get; set; }
    }
}
