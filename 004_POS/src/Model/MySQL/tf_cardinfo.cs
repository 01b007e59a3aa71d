namespace POS.Model.MySQL
{
   /// <summary>
   /// Card row. IC_ID is the key, and MI_ID links the card to tf_memberinfo. IC_SERIAL_NUMBER is
   /// also copied into the consume records, so a change to either must keep the two matching.
   /// IC_PASSWORD is held as a plain string.
   /// </summary>
   public class tf_cardinfo
    {
        ///<summary>
        ///卡片信息表
        ///</summary>
        public string IC_ID{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///卡类型
        ///</summary>
        public string IC_TYPE{get;set;}
        ///<summary>
        ///会员索引
        ///</summary>
        public string MI_ID{get;set;}
        ///<summary>
        ///卡序列号
        ///</summary>
        public string IC_SERIAL_NUMBER{get;set;}
        ///<summary>
        ///操作员索引（user_id）
        ///</summary>
        public string U_ID{get;set;}
        ///<summary>
        ///卡片状态
        ///</summary>
        public string IC_STATUS{get;set;}
        ///<summary>
        ///卡片密码
        ///</summary>
        public string IC_PASSWORD{get;set;}
        ///<summary>
        ///所属门店
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        /// <summary>
        /// Card value kept separately from IC_SERIAL_NUMBER; neither field is derived from the
        /// other here.
        /// </summary>
        public string IC_SN{get;set;}
    }
}
