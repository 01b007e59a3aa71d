using System;

namespace POS.Model.MySQL
{
   /// <summary>
   /// Scale row. DISH_ID is a nullable int, so a scale with no dish assigned has a null here.
   /// MK_TYPE_ID links the scale to its production line in tf_meal_line_record, and it can also be
   /// null.
   /// </summary>
   public class tf_mk_meter_record
    {
        ///<summary>
        ///称索引
        ///</summary>
        public int MK_ID { get; set; }
        ///<summary>
        ///称名称
        ///</summary>
        public string MK_NAME { get; set; }
        ///<summary>
        ///称IP
        ///</summary>
        public string MK_IP { get; set; }
        ///<summary>
        ///所属客户
        ///</summary>
        public string CLIENT_CODE { get; set; }
        ///<summary>
        ///所属门店
        ///</summary>
        public string STORE_CODE { get; set; }
        ///<summary>
        ///是否联机
        ///</summary>
        public string ONLINE { get; set; }
        ///<summary>
        ///使用状态
        ///</summary>
        public string USE_STATUS { get; set; }
        ///<summary>
        ///重量
        ///</summary>
        public Nullable<int> DISH_ID { get; set; }
        ///<summary>
        ///称编号
        ///</summary>
        public string MK_NO { get; set; }
        ///<summary>
        ///生产线类型索引
        ///</summary>
        public Nullable<int> MK_TYPE_ID { get; set; }
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME { get; set; }
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME { get; set; }
    }
}
