namespace POS.Model.MySQL
{
   /// <summary>
   /// Production line row. MK_TYPE_ID is an int key here, while tf_mk_meter_record.MK_TYPE_ID is a
   /// nullable int, so a match must handle the null case.
   /// </summary>
   public class tf_meal_line_record
    {
        ///<summary>
        ///生产线索引
        ///</summary>
        public int MK_TYPE_ID{get;set;}
        ///<summary>
        ///生产线名称
        ///</summary>
        public string MK_TYPE_NAME{get;set;}
        ///<summary>
        ///所属店家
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
