using System;

namespace POS.Model.MySQL
{
   /// <summary>
   /// Payment record for one order, linked to the order header by COR_ID. The money fields are
   /// nullable decimals, except DISCOUNT_MONEY, which is a plain decimal and so reads 0 when it is
   /// absent. The balance fields pair up as before and after: for example, a CASH_BEFOREAMOUNT of
   /// 50 with a CASH_MONEY of 12 should give a CASH_ORIGINALAMOUNT of 38. This class does not
   /// enforce that sum, so the code that fills it must. A single payment can be split across the
   /// cash account and the subsidy account, and each has its own account ID and its own pair of
   /// balances. ELAPSEDTIME is counted in seconds. Null values have to be checked before they are
   /// added up. Both refund fields start empty, and this class never sets them.
   /// </summary>
   public class tf_consume_card_record
    {
        ///<summary>
        ///订单审核表
        ///</summary>
        public string CCR_ID{get;set;}
        ///<summary>
        ///所属卡片索引
        ///</summary>
        public string IC_ID{get;set;}
        ///<summary>
        ///充值前金额
        ///</summary>
        public Nullable<decimal> CCR_BEFOREAMOUNT{get;set;}
        ///<summary>
        ///充值后金额
        ///</summary>
        public Nullable<decimal> CCR_ORIGINALAMOUNT{get;set;}
        ///<summary>
        ///充值金额
        ///</summary>
        public Nullable<decimal> CCR_MONEY{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///操作员索引
        ///</summary>
        public string U_ID{get;set;}
        ///<summary>
        ///订单表索引
        ///</summary>
        public string COR_ID{get;set;}
        ///<summary>
        ///机器号
        ///</summary>
        public string MACHINE_NO{get;set;}
        ///<summary>
        ///状态
        ///</summary>
        public string CCR_STATUS{get;set;}
        ///<summary>
        ///上传状态
        ///</summary>
        public string CCR_UPLOAD_STATUS{get;set;}
        ///<summary>
        ///上传时间
        ///</summary>
        public string CCR_UPLOAD_TIME{get;set;}
        ///<summary>
        ///入库状态
        ///</summary>
        public string CCR_DATABASE_STATUS{get;set;}
        ///<summary>
        ///卡编号
        ///</summary>
        public string IC_SERIAL_NUMBER{get;set;}
        ///<summary>
        ///餐时ID
        ///</summary>
        public string MT_ID{get;set;}
        ///<summary>
        ///支付方式
        ///</summary>
        public string CCR_PAY_TYPE{get;set;}
        ///<summary>
        ///会员ID
        ///</summary>
        public string MI_ID{get;set;}
        ///<summary>
        ///大数据云上传状态
        ///</summary>
        public string ISM_STATUS{get;set;}
        ///<summary>
        ///入库时间
        ///</summary>
        public string CCR_DATABASE_TIME{get;set;}
        ///<summary>
        ///所属门店
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///优惠金额
        ///</summary>
        public decimal DISCOUNT_MONEY{get;set;}
        ///<summary>
        ///优惠备注
        ///</summary>
        public string DISCOUNT_REMARK{get;set;}
        ///<summary>
        ///扫码支付备注
        ///</summary>
        public string PAY_REMARK{get;set;}
        ///<summary>
        ///消费时长(单位/秒)
        ///</summary>
        public Nullable<int> ELAPSEDTIME{get;set;}
        ///<summary>
        ///退款金额
        ///</summary>
        public Nullable<decimal> REFUND_MONEY{get;set;}
        ///<summary>
        ///最后退款时间
        ///</summary>
        public string LAST_REFUND_TIME{get;set;}
        ///<summary>
        ///退款记录
        ///</summary>
        public string REFUND_STATUS{get;set;}
        ///<summary>
        ///推送备注
        ///</summary>
        public string PUSH_REMARK{get;set;}
        ///<summary>
        ///预留字段
        ///</summary>
        public string OPEN_ID{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY1{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY2{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY3{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY4{get;set;}
        ///<summary>
        ///使用现金金额
        ///</summary>
        public Nullable<decimal> CASH_MONEY{get;set;}
        ///<summary>
        ///使用补贴金额
        ///</summary>
        public Nullable<decimal> SUBSIDY_MONEY{get;set;}
        ///<summary>
        ///交易前现金余额
        ///</summary>
        public Nullable<decimal> CASH_BEFOREAMOUNT{get;set;}
        ///<summary>
        ///交易后现金余额
        ///</summary>
        public Nullable<decimal> CASH_ORIGINALAMOUNT{get;set;}
        ///<summary>
        ///交易前补贴余额
        ///</summary>
        public Nullable<decimal> SUBSIDY_BEFOREAMOUNT{get;set;}
        ///<summary>
        ///会与后补贴余额
        ///</summary>
        public Nullable<decimal> SUBSIDY_ORIGINALAMOUNT{get;set;}
        ///<summary>
        ///现金账户ID
        ///</summary>
        public string CASH_ACCOUNT_ID{get;set;}
        ///<summary>
        ///补贴账户ID
        ///</summary>
        public string SUBSIDY_ACCOUNT_ID{get;set;}
    }
}
