namespace POS.Model.MySQL
{
   /// <summary>
   /// Staff account row keyed by U_ID, the operator ID that the order, payment and card records
   /// point to. ULOGINNO and UPASSWORD are the login pair, both plain strings. USTATUS and UTYPE
   /// are stored as text codes.
   /// </summary>
   public class tf_userinfo
    {
        ///<summary>
        ///账户表
        ///</summary>
        public string U_ID{get;set;}
        ///<summary>
        ///账户编号(操作员编号)
        ///</summary>
        public string UNO{get;set;}
        ///<summary>
        ///账户姓名
        ///</summary>
        public string UNAME{get;set;}
        ///<summary>
        ///账户手机
        ///</summary>
        public string UPHONE{get;set;}
        ///<summary>
        ///账户地址
        ///</summary>
        public string UADDR{get;set;}
        ///<summary>
        ///账户证件号码
        ///</summary>
        public string UPAPERWORK_NO{get;set;}
        ///<summary>
        ///账户性别
        ///</summary>
        public string USEX{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///账户状态
        ///</summary>
        public string USTATUS{get;set;}
        ///<summary>
        ///登录账户
        ///</summary>
        public string ULOGINNO{get;set;}
        ///<summary>
        ///登录密码
        ///</summary>
        public string UPASSWORD{get;set;}
        ///<summary>
        ///账户类型
        ///</summary>
        public string UTYPE{get;set;}
        ///<summary>
        ///所属门店
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///所属客户
        ///</summary>
        public string CLIENT_CODE{get;set;}
    }
}
