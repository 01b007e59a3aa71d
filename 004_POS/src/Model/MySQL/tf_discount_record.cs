namespace POS.Model.MySQL
{
   /// <summary>
   /// Discount settings row. DISCOUNT_TYPE uses the same codes as store_config.DISCOUNT: 1 normal,
   /// 2 member and 3 event. The ten rate fields are separate string columns rather than a list, so
   /// adding an eleventh rate means adding a new column. STARTTIME and ENDTIME are strings and must
   /// be parsed before any comparison with the current time. A rate left empty cannot be parsed.
   /// </summary>
   public class tf_discount_record
    {
        ///<summary>
        ///优惠配置表
        ///</summary>
        public string SEQNO{get;set;}
        ///<summary>
        ///优惠类型 ( 1:普通模式 2:会员模式3:活动打折 )
        ///</summary>
        public string DISCOUNT_TYPE{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///启用时间
        ///</summary>
        public string STARTTIME{get;set;}
        ///<summary>
        ///结束时间
        ///</summary>
        public string ENDTIME{get;set;}
        ///<summary>
        ///所属门店
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///优惠信息启用状态（默认未禁用）
        ///</summary>
        public string DISCOUNT_STATUS{get;set;}
        ///<summary>
        ///优惠率1
        ///</summary>
        public string DISCOUNT_RATE_C1{get;set;}
        ///<summary>
        ///优惠率2
        ///</summary>
        public string DISCOUNT_RATE_C2{get;set;}
        ///<summary>
        ///优惠率3
        ///</summary>
        public string DISCOUNT_RATE_C3{get;set;}
        ///<summary>
        ///优惠率4
        ///</summary>
        public string DISCOUNT_RATE_C4{get;set;}
        ///<summary>
        ///优惠率5
        ///</summary>
        public string DISCOUNT_RATE_C5{get;set;}
        ///<summary>
        ///优惠率6
        ///</summary>
        public string DISCOUNT_RATE_C6{get;set;}
        ///<summary>
        ///优惠率7
        ///</summary>
        public string DISCOUNT_RATE_C7{get;set;}
        ///<summary>
        ///优惠率8
        ///</summary>
        public string DISCOUNT_RATE_C8{get;set;}
        ///<summary>
        ///优惠率9
        ///</summary>
        public string DISCOUNT_RATE_C9{get;set;}
        ///<summary>
        ///优惠率10
        ///</summary>
        public string DISCOUNT_RATE_C10{get;set;}
    }
}
