namespace POS.Model.MySQL
{
   /// <summary>
   /// Dish category row. P_ID links to a parent category, so categories can form a tree. SORT is a
   /// string, which means ordering by it directly compares text: "10" sorts before "9". Parse it to
   /// a number before ordering if a numeric order is wanted.
   /// </summary>
   public class commodity_type_record
    {
        ///<summary>
        ///菜类型索引
        ///</summary>
        public string SEQNO{get;set;}
        ///<summary>
        ///菜品分类名称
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
        ///所属门店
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
    }
}
