/*
 * infoResp nests one infoData object, which gathers a single Member together with lists of Account
 * and Card records. Accounts and cards carry MI_ID, STORE_CODE and CLIENT_CODE, so they can be
 * matched to the member by MI_ID. The types themselves hold no references to one another. Money
 * values such as BALANCE and TOTAL_RECHARGE_MONEY are strings, so any arithmetic needs an explicit
 * parse where they are used.
 */
using System.Collections.Generic;

namespace POS.Model.Response
{
    public class infoResp
    {
        public string code { get; set; }
        public infoData data { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
    }

    public partial class infoData
    {
        /// <summary>
        /// account and card are lists while member is a single object. Code reading them must
        /// handle zero, one or many entries, and a null list when nothing fills it.
        /// </summary>
        public List<Account> account { get; set; }

        public List<Card> card { get; set; }

        /// <summary>
        /// member stays null unless filled, so reading its fields needs a null check first.
        /// </summary>
        public Member member { get; set; }
    }

    public partial class Member
    {
        public string MI_ID { get; set; }
        public string OPEN_ID { get; set; }
        public string MI_NO { get; set; }
        public string MI_NAME { get; set; }
        public string MI_PHONE { get; set; }
        public string MI_PAPERWORK_NO { get; set; }
        public string MI_ADDR { get; set; }
        public string MI_STATUS { get; set; }
        public string MI_TYPE { get; set; }
        public string MI_GRADE { get; set; }
        public string COMPANY_ID { get; set; }
        public string BRANCH_ID { get; set; }
        public string ISM_STATUS { get; set; }
        /// <summary>
        /// CREATETIME and UPDATETIME are long values here, while MI_BIRTH and MI_AGE below are
        /// strings, not dates or numbers.
        /// </summary>
        public long CREATETIME { get; set; }
        public long UPDATETIME { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string MI_PASSWORD { get; set; }
        public string MEMBER_IMG { get; set; }
        public string STATE { get; set; }
        public string MI_SEX { get; set; }
        public string MI_EMAIL { get; set; }
        public string MI_AGE { get; set; }
        public string MI_BIRTH { get; set; }
    }

    public partial class Account
    {
        public string ACCOUNT_ID { get; set; }
        /// <summary>
        /// BALANCE is a string here but a double in outAccount, so copying between the two needs a
        /// conversion.
        /// </summary>
        public string BALANCE { get; set; }
        public string TOTAL_RECHARGE_MONEY { get; set; }
        public string ACCOUNT_STATUS { get; set; }
        public string REFUND_STATUS { get; set; }
        public long CREATETIME { get; set; }
        public long UPDATETIME { get; set; }
        public string MI_ID { get; set; }
        public string ACCOUNT_TYPE { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string ISM_STATUS { get; set; }
    }

    public partial class Card
    {
        public string IC_ID { get; set; }
        public long CREATETIME { get; set; }
        public long UPDATETIME { get; set; }
        public string IC_TYPE { get; set; }
        public string MI_ID { get; set; }
        public string IC_SERIAL_NUMBER { get; set; }
        public string U_ID { get; set; }
        public string IC_STATUS { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string IC_SN { get; set; }
    }
}
