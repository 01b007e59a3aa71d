/*
 * onlineResp holds status fields, an onlineData list of accounts, an Orderjson order, a
 * tf_consume_card_record from the MySQL model, and a bool flag. onlineAccount flattens account,
 * member and card fields into one record, instead of nesting them as infoData does. Orderjson
 * differs from OrderJson only in letter case. C# treats the two as separate types with different
 * members, so the exact casing decides which one is used.
 */
using POS.Model.MySQL;
using System.Collections.Generic;

namespace POS.Model.Response
{
    /// <summary>
    /// There is no access modifier, so this class is internal, unlike the public types it nests.
    /// </summary>
    class onlineResp
    {
        public string code { get; set; }
        public onlineData data { get; set; }
        public string msg { get; set; }
        public Orderjson orderJson { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
        /// <summary>
        /// operateFilg is a plain bool, so it reads false whenever nothing sets it.
        /// </summary>
        public bool operateFilg { get; set; }
        public tf_consume_card_record cardJson { get; set; }
    }

    public class onlineData
    {
        public List<onlineAccount> account { get; set; }
    }

    public class onlineAccount
    {
        public string ACCOUNT_ID { get; set; }
        public string ACCOUNT_STATUS { get; set; }
        public string ACCOUNT_TYPE { get; set; }
        public string BALANCE { get; set; }
        public string BRANCH_ID { get; set; }
        public string CLIENT_CODE { get; set; }
        public string COMPANY_ID { get; set; }
        public long CREATETIME { get; set; }
        public string ISM_STATUS { get; set; }
        public string MEMBER_IMG { get; set; }
        public string MI_ID { get; set; }
        public string MI_NAME { get; set; }
        public string MI_NO { get; set; }
        public string MI_PHONE { get; set; }
        public string MI_STATUS { get; set; }
        public string MI_TYPE { get; set; }
        public string OPEN_ID { get; set; }
        public string REFUND_STATUS { get; set; }
        public string STORE_CODE { get; set; }
        public string TOTAL_RECHARGE_MONEY { get; set; }
        public long UPDATETIME { get; set; }
        public string U_ID { get; set; }

        /// <summary>
        /// The IC_ fields put card details on the same record as the account and member fields.
        /// </summary>
        public string IC_ID { get; set; }
        public string IC_SERIAL_NUMBER { get; set; }
        public string IC_SN { get; set; }
        public string IC_STATUS { get; set; }
        public string IC_TYPE { get; set; }
        public string MI_ADDR { get; set; }
        public string MI_AGE { get; set; }
        public string MI_BIRTH { get; set; }
        public string MI_EMAIL { get; set; }
        public string MI_PAPERWORK_NO { get; set; }
    }

    public partial class Orderjson
    {
        public string CLIENT_CODE { get; set; }
        /// <summary>
        /// COR_AMOUNT and COR_MONERY are float here, double in OrderJson and strings in Order, so
        /// copying between these types needs a conversion. A float also keeps only about seven
        /// significant digits.
        /// </summary>
        public float COR_AMOUNT { get; set; }
        public string COR_ID { get; set; }
        public float COR_MONERY { get; set; }
        public string COR_STATUS { get; set; }
        public string COR_TYPE { get; set; }
        /// <summary>
        /// CREATETIME and UPDATETIME are strings in this type, long in most other records, and
        /// DateTime in OrderJson.
        /// </summary>
        public string CREATETIME { get; set; }
        public string ISM_STATUS { get; set; }
        public string MACHINE_NO { get; set; }
        public string STORE_CODE { get; set; }
        public string UPDATETIME { get; set; }
        public string U_ID { get; set; }
    }
}
