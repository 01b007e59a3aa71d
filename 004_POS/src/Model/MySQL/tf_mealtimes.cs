namespace POS.Model.MySQL
{
   /// <summary>
   /// Meal period row. STARTTIME and ENDTIME are held as text, so deciding which period is current
   /// needs a parse. Comparing them as strings only works when every value uses the same fixed
   /// format. MT_ID is the key that the payment records point to.
   /// </summary>
   public class tf_mealtimes
    {
        ///<summary>
        ///就餐时间表
        ///</summary>
        public string MT_ID{get;set;}
        ///<summary>
        ///就餐时段名称
        ///</summary>
        public string MT_NAME{get;set;}
        ///<summary>
        ///开始时间
        ///</summary>
        public string STARTTIME{get;set;}
        ///<summary>
        ///结束时间
        ///</summary>
        public string ENDTIME{get;set;}
        ///<summary>
        ///就餐时段状态
        ///</summary>
        public string MT_STATUS{get;set;}
        ///<summary>
        ///最后更新时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///所属门店
        ///</summary>
        public string STORE_CODE{get;set;}
    }
}
