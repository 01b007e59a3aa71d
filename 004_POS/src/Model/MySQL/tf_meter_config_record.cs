namespace POS.Model.MySQL
{
   /// <summary>
   /// Terminal settings keyed by MACHINE_NO. SERVER_PORT is a string and has to be parsed before
   /// the terminal connects. The settings flags, such as CLEAR_PAYED_BOWL, ISPRINT and ISWRITEDATE,
   /// are stored as text codes. The TEMPORARY fields carry no meaning in this class.
   /// </summary>
   public class tf_meter_config_record
    {
        ///<summary>
        ///计量机配置表
        ///</summary>
        public string SEQNO{get;set;}
        ///<summary>
        ///机器编号
        ///</summary>
        public string MACHINE_NO{get;set;}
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
        ///服务器IP
        ///</summary>
        public string SERVER_IP{get;set;}
        ///<summary>
        ///服务器端口号
        ///</summary>
        public string SERVER_PORT{get;set;}
        ///<summary>
        ///充值地址
        ///</summary>
        public string CRM_URL{get;set;}
        ///<summary>
        ///是否清除碗
        ///</summary>
        public string CLEAR_PAYED_BOWL{get;set;}
        ///<summary>
        ///卡类型
        ///</summary>
        public string CARD_TYPE{get;set;}
        ///<summary>
        ///芯片唯一序列号
        ///</summary>
        public string ISRFID{get;set;}
        ///<summary>
        ///是否打印小票
        ///</summary>
        public string ISPRINT{get;set;}
        ///<summary>
        ///共通位
        ///</summary>
        public string GG{get;set;}
        ///<summary>
        ///RFID模式
        ///</summary>
        public string RFIDMODE{get;set;}
        ///<summary>
        ///卡芯片是否写入出厂日期
        ///</summary>
        public string ISWRITEDATE{get;set;}
        ///<summary>
        ///芯片出厂日期
        ///</summary>
        public string WRITE_CHIP_INDATE{get;set;}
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
        ///预留位
        ///</summary>
        public string TEMPORARY5{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY6{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY7{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY8{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY9{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY10{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY11{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY12{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY13{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY14{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY15{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY16{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY17{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY18{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY19{get;set;}
        ///<summary>
        ///预留位
        ///</summary>
        public string TEMPORARY20{get;set;}
    }
}
