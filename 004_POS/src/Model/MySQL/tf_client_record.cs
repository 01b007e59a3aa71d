using System;

namespace POS.Model.MySQL
{
   /// <summary>
   /// Merchant row. CLIENT_CODE is the value every other record uses to scope its data, so renaming
   /// it breaks those links. AREA_ID is nullable, so a missing region arrives as null rather than
   /// zero. SERVICE_IP is stored as text and is not checked here.
   /// </summary>
   public class tf_client_record
    {
        ///<summary>
        ///客户表（商家）
        ///</summary>
        public string CLIENT_ID{get;set;}
        ///<summary>
        ///客户代号
        ///</summary>
        public string CLIENT_CODE{get;set;}
        ///<summary>
        ///商家名称
        ///</summary>
        public string CLIENT_NAME{get;set;}
        ///<summary>
        ///创建时间
        ///</summary>
        public string CREATETIME{get;set;}
        ///<summary>
        ///最后修改时间
        ///</summary>
        public string UPDATETIME{get;set;}
        ///<summary>
        ///使用状态
        ///</summary>
        public string USE_STATUS{get;set;}
        ///<summary>
        ///负责人
        ///</summary>
        public string CLIENT_PERSON{get;set;}
        ///<summary>
        ///负责人手机
        ///</summary>
        public string CLIENT_PHONE{get;set;}
        ///<summary>
        ///省市地区
        ///</summary>
        public Nullable<int> AREA_ID{get;set;}
        ///<summary>
        ///详细地址
        ///</summary>
        public string ADDR{get;set;}
        ///<summary>
        ///同步状态
        ///</summary>
        public string SYN_STATUS{get;set;}
        ///<summary>
        ///服务器IP地址
        ///</summary>
        public string SERVICE_IP{get;set;}
        ///<summary>
        ///公司简介
        ///</summary>
        public string CLIENT_DETAILS{get;set;}
        ///<summary>
        ///商家图片
        ///</summary>
        public string LOGO {get;set;}
    }
}
