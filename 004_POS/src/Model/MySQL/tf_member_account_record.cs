namespace POS.Model.MySQL
{
   /// <summary>
   /// One member account. A member can hold several accounts, told apart by ACCOUNT_TYPE; the
   /// payment record's cash account and subsidy account IDs point here. BALANCE and
   /// TOTAL_RECHARGE_MONEY are strings, so they must be parsed before any sum. A parse of an empty
   /// balance fails rather than giving 0.
   /// </summary>
   public class tf_member_account_record
    {
        ///<summary>
        ///会员账户明细表
        ///</summary>
        public string ACCOUNT_ID{get;set;}
        ///<summary>
        ///余额
        ///</summary>
        public string BALANCE{get;set;}
        ///<summary>
        ///总充值金额
        ///</summary>
        public string TOTAL_RECHARGE_MONEY{get;set;}
        ///<summary>
        ///账户状态
        ///</summary>
        public string ACCOUNT_STATUS{get;set;}
        ///<summary>
        ///退款状态
        ///</summary>
        public string REFUND_STATUS{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///账户操作员
        ///</summary>
        public string U_ID{get;set;}
        ///<summary>
        ///会员
        ///</summary>
        public string MI_ID{get;set;}
        ///<summary>
        ///账户类型
        ///</summary>
        public string ACCOUNT_TYPE{get;set;}
        ///<summary>
        ///所属店铺
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///所属客户代号
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///大数据云上传状态
        ///</summary>
        public string ISM_STATUS{get;set;}
    }
}
