using System;

namespace POS.Model.MySQL
{
   /// <summary>
   /// Dish row mirrored from the database. CI_ID is the only int key, while most prices and
   /// quantities are strings. Any sum of CI_PRICE, CI_SALEPRICE or CI_MEMBERPRICE needs a parse
   /// first, and an empty or non-numeric value will make that parse fail. The stock limits and
   /// warranty days are nullable: a missing value arrives as null, not zero, so a comparison must
   /// check HasValue first. CT_ID holds the category key as text and pairs with
   /// commodity_type_record.SEQNO, so matching has to compare strings. The TEMP fields have no
   /// meaning in this class, and the shown code gives no reason to rely on them.
   /// </summary>
   public class commodity_record
    {
        ///<summary>
        ///菜品索引
        ///</summary>
        public int CI_ID{get;set;}
        ///<summary>
        ///菜品编号
        ///</summary>
        public string CI_NO{get;set;}
        ///<summary>
        ///菜品名称
        ///</summary>
        public string CI_NAME{get;set;}
        ///<summary>
        ///条形码
        ///</summary>
        public string CI_NUMBER{get;set;}
        ///<summary>
        ///价格
        ///</summary>
        public string CI_PRICE{get;set;}
        ///<summary>
        ///数量
        ///</summary>
        public string CI_NUM{get;set;}
        ///<summary>
        ///进价
        ///</summary>
        public string CI_IMPORTPRICE{get;set;}
        ///<summary>
        ///售价
        ///</summary>
        public string CI_SALEPRICE{get;set;}
        ///<summary>
        ///会员价
        ///</summary>
        public string CI_MEMBERPRICE{get;set;}
        ///<summary>
        ///单位
        ///</summary>
        public string CI_UNIT{get;set;}
        ///<summary>
        ///容积
        ///</summary>
        public string CI_VOLUM{get;set;}
        ///<summary>
        ///折扣
        ///</summary>
        public string CI_DISCOUNT{get;set;}
        ///<summary>
        ///备注
        ///</summary>
        public string CI_REMARKS{get;set;}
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
        ///使用状态
        ///</summary>
        public string USE_STATUS{get;set;}
        ///<summary>
        ///菜品类型索引
        ///</summary>
        public string CT_ID{get;set;}
        ///<summary>
        ///拼写
        ///</summary>
        public string CI_SPELL{get;set;}
        ///<summary>
        ///所属店家
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///所属店铺
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///图片
        ///</summary>
        public string CI_IMG{get;set;}
        ///<summary>
        ///备用进价1
        ///</summary>
        public string CI_IMPPRICE1{get;set;}
        ///<summary>
        ///备用进价2
        ///</summary>
        public string CI_IMPPRICE2{get;set;}
        ///<summary>
        ///备用进价3
        ///</summary>
        public string CI_IMPPRICE3{get;set;}
        ///<summary>
        ///最低价
        ///</summary>
        public string CI_MINPRICE{get;set;}
        ///<summary>
        ///备注2
        ///</summary>
        public string CI_CONENT{get;set;}
        ///<summary>
        ///最低预警库存
        ///</summary>
        public Nullable<decimal> MIN_INVENTORY{get;set;}
        ///<summary>
        ///最高预警库存
        ///</summary>
        public Nullable<decimal> MAX_INVENTORY{get;set;}
        ///<summary>
        ///库存预警状态
        ///</summary>
        public string INVENTORY_STATUS{get;set;}
        ///<summary>
        ///质保开启状态
        ///</summary>
        public string WARRANTY_STATUS{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP1{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP2{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP3{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP4{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP5{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP6{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP7{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP8{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP9{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMP10{get;set;}
        ///<summary>
        ///质保天数
        ///</summary>
        public Nullable<int> WARRANTY_DAY{get;set;}
        ///<summary>
        ///预警天数
        ///</summary>
        public Nullable<int> WARN_DAY{get;set;}
        ///<summary>
        ///唯一性检验字段
        ///</summary>
        public string UU_ID{get;set;}
    }
}
