namespace POS.Model.MySQL
{
   /// <summary>
   /// One dish line of an order, linked to its order by COR_ID. The price, quantity and amount are
   /// all strings. CDR_MONEY is expected to equal the unit price times the count: a price of 3.5
   /// with a count of 2 gives 7. That is not computed here, so it must be parsed and checked by the
   /// caller. CHIP_ID points to the tray chip the line was read from.
   /// </summary>
   public class tf_consume_details_record
    {
        ///<summary>
        ///订单详情表
        ///</summary>
        public string CDR_ID{get;set;}
        ///<summary>
        ///订单表索引
        ///</summary>
        public string COR_ID{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///菜单单价
        ///</summary>
        public string CDR_UNIT_PRICE{get;set;}
        ///<summary>
        ///菜品数量
        ///</summary>
        public string CDR_NUMBER{get;set;}
        ///<summary>
        ///菜品金额
        ///</summary>
        public string CDR_MONEY{get;set;}
        ///<summary>
        ///菜品编号
        ///</summary>
        public string CDR_NO{get;set;}
        ///<summary>
        ///菜品类型索引
        ///</summary>
        public string CDR_TYPE{get;set;}
        ///<summary>
        ///大数据云上传状态
        ///</summary>
        public string ISM_STATUS{get;set;}
        ///<summary>
        ///所属门店
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///备注
        ///</summary>
        public string REMARKS{get;set;}
        ///<summary>
        ///是否掉盘
        ///</summary>
        public string DROP_STATUS{get;set;}
        ///<summary>
        ///筹码唯一编号
        ///</summary>
        public string CHIP_ID{get;set;}
    }
}
