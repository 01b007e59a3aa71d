namespace POS.Model.MySQL
{
    /// <summary>
    /// 筹码信息
    /// </summary>
    public class tf_tray_record
    {
        ///<summary>
        ///筹码表
        ///</summary>
        public string CHIP_ID{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///所属客户
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///所属门店
        ///</summary>
        public string STORE_CODE{get;set;}
        ///<summary>
        ///数据同步状态
        ///</summary>
        public string SYN_STATUS{get;set;}
        ///<summary>
        ///计量机编号
        ///</summary>
        public string LOCATION_ID{get;set;}
        ///<summary>
        ///密钥
        ///</summary>
        public string KEY{get;set;}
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
        ///使用状态
        ///</summary>
        public string USE_STATUS { get;set; }
    }
}
