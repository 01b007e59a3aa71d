namespace POS.Model.MySQL
{
   /// <summary>
   /// Per-store settings, every one stored as a string code. ROUND lists its codes: 1 rounds half
   /// up, 2 always rounds up and 3 always rounds down. Taking 12.5 as an example, the three give
   /// 13, 13 and 12. PRICING 1 prices by weight and 2 by amount. Any code outside these lists is
   /// not handled here.
   /// </summary>
   public class store_config
    {
        ///<summary>
        ///店铺配置索引
        ///</summary>
        public string SEQNO{get;set;}
        ///<summary>
        ///店铺号
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///是否联网或挂单
        ///</summary>
        public string CLOUD{get;set;}
        ///<summary>
        ///商户类型
        ///</summary>
        public string STORE_TYPE{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///舍去法 （1：四舍五入2：进1法3：退1法）
        ///</summary>
        public string ROUND{get;set;}
        ///<summary>
        ///是否为套餐式餐厅
        ///</summary>
        public string SET_MEAL{get;set;}
        ///<summary>
        ///打折 ( ( 1：普通模式 2：会员模式3：活动打折))
        ///</summary>
        public string DISCOUNT{get;set;}
        ///<summary>
        ///退卡后逻辑 （1：退卡既退出2：刷卡重新上卡）
        ///</summary>
        public string LOGOUT{get;set;}
        ///<summary>
        ///充值
        ///</summary>
        public string OD_MONEY{get;set;}
        ///<summary>
        ///线上技术服务费率
        ///</summary>
        public string ONLINE_DISCOUNT{get;set;}
        ///<summary>
        ///线下技术服务费率
        ///</summary>
        public string INLINE_DISCOUNT{get;set;}
        ///<summary>
        ///包装费选项
        ///</summary>
        public string TAKE_OUT_CHECK{get;set;}
        ///<summary>
        ///会员是否可以自主入会
        ///</summary>
        public string IS_MEMBER_JOIN{get;set;}
        ///<summary>
        ///卡费
        ///</summary>
        public string CARD_COST{get;set;}
        ///<summary>
        ///当优惠金额超过总额的50%时是否联动
        ///</summary>
        public string SUBSIDY_JUDGE{get;set;}
        ///<summary>
        ///计价方式 1：计量方式计价 2：金额制
        ///</summary>
        public string PRICING{get;set;}
        ///<summary>
        ///是否开启扫码点餐功能
        ///</summary>
        public string IS_OPEN_SCAN_DESK{get;set;}
        ///<summary>
        ///是否自动打印小票
        ///</summary>
        public string IS_AUTO_PRINT{get;set;}
    }
}
