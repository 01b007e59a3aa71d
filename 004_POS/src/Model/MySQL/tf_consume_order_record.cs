using System;

namespace POS.Model.MySQL
{
   /// <summary>
   /// Order header. COR_ID is the key that the payment record and the dish lines both point to.
   /// COR_AMOUNT holds the total count and COR_MONERY the total money, and both are nullable.
   /// ADDR_ID is nullable as well. No total is worked out from the dish lines here, so the code
   /// that fills this must keep the totals in step with them.
   /// </summary>
   public class tf_consume_order_record
    {
        ///<summary>
        ///订单表
        ///</summary>
        public string COR_ID{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///总数量
        ///</summary>
        public Nullable<decimal> COR_AMOUNT{get;set;}
        ///<summary>
        ///机器号
        ///</summary>
        public string MACHINE_NO{get;set;}
        ///<summary>
        ///总金额
        ///</summary>
        public Nullable<decimal> COR_MONERY{get;set;}
        ///<summary>
        ///操作员索引
        ///</summary>
        public string U_ID{get;set;}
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
        ///订单类型
        ///</summary>
        public string COR_TYPE{get;set;}
        ///<summary>
        ///订单状态
        ///</summary>
        public string COR_STATUS{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///区域ID
        ///</summary>
        public Nullable<int> ADDR_ID{get;set;}
        ///<summary>
        ///桌台号
        ///</summary>
        public string DESK_NO{get;set;}
        ///<summary>
        ///进店时间
        ///</summary>
        public string EATTIME{get;set;}
    }
}
