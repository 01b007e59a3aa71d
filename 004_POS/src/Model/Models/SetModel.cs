/*
 * Bindable state for a settings page: the user's phone, client, meter and store names, a store
 * list, a meter record list, and loading and message flags. There is no constructor, so both lists
 * stay null until assigned.
 */
using GalaSoft.MvvmLight;
using POS.Model.MySQL;
using POS.Model.Response;
using POS.ViewModel.Extend;
using System.Collections.Generic;

namespace POS.Model.Models
{
    public class SetModel : ObservableObject
    {
        private string _phone;
        public string phone { get { return _phone; } set { _phone = value; RaisePropertyChanged(() => phone); } }//用户手机号

        private string _clientName;
        public string clientName { get { return _clientName; } set { _clientName = value; RaisePropertyChanged(() => clientName); } }//客户名称

        private string _meterName;
        public string meterName { get { return _meterName; } set { _meterName = value; RaisePropertyChanged(() => meterName); } }//表计名称

        private string _storeName;
        public string storeName { get { return _storeName; } set { _storeName = value; RaisePropertyChanged(() => storeName); } }//店铺名称

        /// <summary>
        /// Starts as null, so a view must cope with a missing list. Adding items to an existing
        /// list raises no notification; assign a new list to refresh.
        /// </summary>
        private List<Storeinfo> _storeList;
        public List<Storeinfo> storeList { get { return _storeList; } set { _storeList = value; RaisePropertyChanged(() => storeList); } }//辖属门店列表

        /// <summary>
        /// Has the same null start and the same replace-to-refresh rule as storeList.
        /// </summary>
        private List<tf_meter_record> _meterList;
        public List<tf_meter_record> meterList { get { return _meterList; } set { _meterList = value; RaisePropertyChanged(() => meterList); } }//进销存明细表数据

        private bool _loading;
        /// <summary>
        /// 加载窗体状态
        /// true ——显示 false ——隐藏
        /// </summary>
        public bool loading { get { return _loading; } set { _loading = value; RaisePropertyChanged(() => loading); } }

        /// <summary>
        /// Kept apart from loading, so a message can show while the loading window is hidden, or
        /// the other way round.
        /// </summary>
        private bool _msgState;
        public bool msgState { get { return _msgState; } set { _msgState = value; RaisePropertyChanged(() => msgState); } }//消息状态

    }
}
