namespace POS.Model.MySQL
{
   /// <summary>
   /// Terminal registration row. VAILD_TIME is held as a string, so any check for expiry needs a
   /// parse first. ONLINE and USE_STATUS are text codes. MACHINE_NO is the value that links this
   /// row to the config row and to the orders.
   /// </summary>
   public class tf_meter_record
    {
        ///<summary>
        ///计量机信息表
        ///</summary>
        public string SEQNO{get;set;}
        ///<summary>
        ///机器号
        ///</summary>
        public string MACHINE_NO{get;set;}
        ///<summary>
        ///设备名称
        ///</summary>
        public string MACHINE_NAME{get;set;}
        ///<summary>
        ///IP地址
        ///</summary>
        public string REGISTER_IP{get;set;}
        ///<summary>
        ///机器类型
        ///</summary>
        public string TYPE{get;set;}
        ///<summary>
        ///审核表索引
        ///</summary>
        public string BUSINESS_ID{get;set;}
        ///<summary>
        ///备注
        ///</summary>
        public string REMARKS{get;set;}
        ///<summary>
        ///使用状态
        ///</summary>
        public string USE_STATUS{get;set;}
        ///<summary>
        ///操作员ID
        ///</summary>
        public string U_ID {get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///所属客户
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///所属门店
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///有效时间
        ///</summary>
        public string  VAILD_TIME{get;set;}
        ///<summary>
        ///是否联机
        ///</summary>
        public string ONLINE{get;set;}
        ///<summary>
        ///数据入库状态
        ///</summary>
        public string SYN_STATUS{get;set;}
        /// <summary>
        /// Held as free text, next to REGISTER_IP; nothing here checks its format.
        /// </summary>
        public string MAC { get; set; }
    }
}
