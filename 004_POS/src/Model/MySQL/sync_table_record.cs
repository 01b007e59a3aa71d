using System;

namespace POS.Model.MySQL
{
   /// <summary>
   /// Sync settings for one table. TABLENAME has to match a real database table, though case is
   /// ignored. PRIMARYKEY names the column used to spot duplicate rows. QUESTTIME is in seconds and
   /// is nullable, so check it for null before using it as an interval. INIT_STATUS is "1" when
   /// setup is done and "0" when it is not.
   /// </summary>
   public class sync_table_record
    {
        ///<summary>
        ///表更新配置
        ///</summary>
        public string SEQNO{get;set;}
        ///<summary>
        ///表名（必须和当前数据库里的表名一致，不区分大小写）
        ///</summary>
        public string TABLENAME{get;set;}
        ///<summary>
        ///主键（用于处理重复数据）
        ///</summary>
        public string PRIMARYKEY{get;set;}
        ///<summary>
        ///入库执行频率（单位秒）
        ///</summary>
        public Nullable<int> QUESTTIME{get;set;}
        ///<summary>
        ///上次数据入库状态
        ///</summary>
        public string ISM_STATUS{get;set;}
        ///<summary>
        ///初始化标识（1：完成 0：未完成）
        ///</summary>
        public string INIT_STATUS{get;set;}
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
        ///<summary>
        ///表原名
        ///</summary>
        public string ANOTHER_NAME{get;set;}
    }
}
