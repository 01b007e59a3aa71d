namespace POS.Model.MySQL
{
   /// <summary>
   /// Member row keyed by MI_ID, which both cards and accounts point to. It holds personal data,
   /// including a phone number, an ID document number and a password, all as plain strings. MI_AGE
   /// and MI_BIRTH are both stored, and nothing here keeps the two in agreement. STATE is a shared
   /// flag used for opening a card and for reporting it lost.
   /// </summary>
   public class tf_memberinfo
    {
        ///<summary>
        ///会员信息表
        ///</summary>
        public string MI_ID{get;set;}
        ///<summary>
        ///微信Open_id
        ///</summary>
        public string OPEN_ID{get;set;}
        ///<summary>
        ///会员卡号
        ///</summary>
        public string MI_NO{get;set;}
        ///<summary>
        ///会员名字
        ///</summary>
        public string MI_NAME{get;set;}
        ///<summary>
        ///会员电话
        ///</summary>
        public string MI_PHONE{get;set;}
        ///<summary>
        ///会员证件号
        ///</summary>
        public string MI_PAPERWORK_NO{get;set;}
        ///<summary>
        ///会员地址
        ///</summary>
        public string MI_ADDR{get;set;}
        ///<summary>
        ///状态
        ///</summary>
        public string MI_STATUS{get;set;}
        ///<summary>
        ///会员类型
        ///</summary>
        public string MI_TYPE{get;set;}
        ///<summary>
        ///会员等级
        ///</summary>
        public string MI_GRADE{get;set;}
        ///<summary>
        ///公司ID
        ///</summary>
        public string COMPANY_ID{get;set;}
        ///<summary>
        ///支店ID
        ///</summary>
        public string BRANCH_ID{get;set;}
        ///<summary>
        ///大数据云上传状态
        ///</summary>
        public string ISM_STATUS{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///会员登入门店
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///会员登入客户
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///密码
        ///</summary>
        public string MI_PASSWORD{get;set;}
        ///<summary>
        ///会员头像
        ///</summary>
        public string MEMBER_IMG{get;set;}
        ///<summary>
        ///共通（校验开卡/挂失等）
        ///</summary>
        public string STATE{get;set;}
        ///<summary>
        ///会员性别
        ///</summary>
        public string MI_SEX{get;set;}
        ///<summary>
        ///邮箱
        ///</summary>
        public string MI_EMAIL{get;set;}
        ///<summary>
        ///年令
        ///</summary>
        public string MI_AGE{get;set;}
        ///<summary>
        ///生日
        ///</summary>
        public string MI_BIRTH{get;set;}
    }
}
