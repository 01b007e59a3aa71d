namespace POS.Model.MySQL
{
   /// <summary>
   /// Links a meal period, a chip type and a dish. This lets the same chip type stand for a
   /// different dish depending on the meal period. Each field is a string key.
   /// </summary>
   public class tf_mealtimes_chipcategory_relation
    {
        ///<summary>
        ///自增索引
        ///</summary>
        public string SEQNO{get;set;}
        ///<summary>
        ///就餐时段
        ///</summary>
        public string MT_ID{get;set;}
        ///<summary>
        ///筹码类型
        ///</summary>
        public string CG_ID{get;set;}
        ///<summary>
        ///菜品
        ///</summary>
        public string CI_ID{get;set;}
        ///<summary>
        ///所属客户
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///所属门店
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
    }
}
