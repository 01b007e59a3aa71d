namespace POS.Model.MySQL
{
   /// <summary>
   /// Chip row keyed by CP_NO. CG_ID links the chip to a chip type, the same key
   /// tf_mealtimes_chipcategory_relation uses. BUSINESS_ID names the machine the chip belongs to.
   /// </summary>
   public class tf_chipinfo
    {
        ///<summary>
        ///筹码唯一编号
        ///</summary>
        public string CP_NO{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///操作员索引
        ///</summary>
        public string U_ID{get;set;}
        ///<summary>
        ///筹码类型索引
        ///</summary>
        public string CG_ID{get;set;}
        ///<summary>
        ///同步状态
        ///</summary>
        public string CP_SYN_STATUS{get;set;}
        ///<summary>
        ///所属机器
        ///</summary>
        public string BUSINESS_ID{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///所属店铺
        ///</summary>
        public string STORE_CODE{get;set;}
    }
}
