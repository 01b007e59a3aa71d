namespace POS.Model.MySQL
{
   /// <summary>
   /// Member type row, built the same way as the dish category. DISCOUNT_RATE is a string, so it
   /// must be parsed before it is applied to a price. An empty value will fail that parse, and it
   /// does not act as zero.
   /// </summary>
   public class member_type_record
    {
        ///<summary>
        ///会员类型索引
        ///</summary>
        public string SEQNO{get;set;}
        ///<summary>
        ///类型名称
        ///</summary>
        public string TYPE_NAME{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///父级id
        ///</summary>
        public string P_ID{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///所属店铺
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///类型状态
        ///</summary>
        public string STATUS{get;set;}
        ///<summary>
        ///排序
        ///</summary>
        public string SORT{get;set;}
        ///<summary>
        ///唯一性检验字
        ///</summary>
        public string T_ID{get;set;}
        ///<summary>
        ///折扣率
        ///</summary>
        public string DISCOUNT_RATE{get;set;}
    }
}
