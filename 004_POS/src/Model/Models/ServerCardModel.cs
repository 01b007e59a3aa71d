/*
 * Bindable server connection settings: an address, separate heartbeat and data ports, and a
 * message. Each setter notifies the view. The ports are kept as strings and nothing here checks
 * that they are numeric.
 */
using GalaSoft.MvvmLight;
using POS.Model.MySQL;

namespace POS.Model.Models
{
    public class ServerCardModel : ObservableObject
    {
        private string _IP;
        public string IP { get { return _IP; } set { _IP = value; RaisePropertyChanged(() => IP); } }//IP地址
        private string _heartPort;
        public string heartPort { get { return _heartPort; } set { _heartPort = value; RaisePropertyChanged(() => heartPort); } }//心跳端口
        private string _dataPort;
        public string dataPort { get { return _dataPort; } set { _dataPort = value; RaisePropertyChanged(() => dataPort); } }//数据端口

        private string _msg;
        public string msg { get { return _msg; } set { _msg = value; RaisePropertyChanged(() => msg); } }//消息
    }


}
