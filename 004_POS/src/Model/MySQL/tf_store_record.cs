namespace POS.Model.MySQL
{
   /// <summary>
   /// Store row. APPID and SECRET sit in plain string properties, so anything that serializes or
   /// logs the whole object writes them out as well. VAILD_TIME is a string and needs a parse
   /// before any comparison. STORE_CODE is the scope key that the other records use.
   /// </summary>
   public class tf_store_record
    {
        ///<summary>
        ///门店表
        ///</summary>
        public string STORE_ID{get;set;}
        ///<summary>
        ///门店名称
        ///</summary>
        public string STORE_NAME{get;set;}
        ///<summary>
        ///门店地址
        ///</summary>
        public string STORE_ADDR{get;set;}
        ///<summary>
        ///是否开启
        ///</summary>
        public string STORE_STATUS{get;set;}
        ///<summary>
        ///门店代号
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///门店负责人
        ///</summary>
        public string STORE_DUTY_PERSON{get;set;}
        ///<summary>
        ///负责人电话
        ///</summary>
        public string STORE_DUTY_PHONE{get;set;}
        ///<summary>
        ///门店图片
        ///</summary>
        public string STORE_IMG{get;set;}
        ///<summary>
        ///同步状态
        ///</summary>
        public string SYN_STATUS{get;set;}
        ///<summary>
        ///门店有效期
        ///</summary>
        public string VAILD_TIME{get;set;}
        /// <summary>
        /// 商户号
        /// </summary>
        public string APPID { get; set; }
        /// <summary>
        /// 密钥
        /// </summary>
        public string SECRET { get; set; }
        /// <summary>
        /// 是否开启短信通知
        /// </summary>
        public string SMS { get; set; }
    }
}
