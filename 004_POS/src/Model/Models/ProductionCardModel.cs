/*
 * Holds production card state for binding: a message plus a list of tabs, each tab with a header
 * and its own list of cards, and each card an ID and a name. Every setter raises a change
 * notification. The lists are plain List<T>, so only replacing a whole list notifies the view.
 */
using GalaSoft.MvvmLight;
using POS.ViewModel.Extend;
using System.Collections.Generic;

namespace POS.Model.Models
{
    public class ProductionCardModel : ObservableObject
    {
        private string _msg;
        public string msg { get { return _msg;} set {_msg = value;RaisePropertyChanged(() => msg); } }//消息

        public ProductionCardModel()
        {
            // Starting with an empty list rather than null lets callers add tabs at once without a
            // null check.
            _list = new List<ProductionCardTab>();
        }

        private List<ProductionCardTab> _list;
        public List<ProductionCardTab> list { get { return _list; } set { _list = value; RaisePropertyChanged(() => list); } }//产品卡状态数据更新缓冲区
    }

    public class ProductionCardTab : ObservableObject
    {
        private string _header;
        public string header { get { return _header; } set { _header = value; RaisePropertyChanged(() => header); } }//辖属产品类别

        private List<ProductionCardData> _list;
        public List<ProductionCardData> list { get { return _list; } set { _list = value; RaisePropertyChanged(() => list); } }

        public ProductionCardTab()
        {
            // Each tab owns its own card list, so cards added to one tab never show up in another.
            _list = new List<ProductionCardData>();
        }
    }

    public class ProductionCardData : ObservableObject
    {
        private string _MK_ID;
        public string MK_ID { get { return _MK_ID; } set { _MK_ID = value; RaisePropertyChanged(() => MK_ID); } }//产品卡ID

        private string _MK_NAME;
        public string MK_NAME { get { return _MK_NAME; } set { _MK_NAME = value; RaisePropertyChanged(() => MK_NAME); } }//产品卡名称
    }
}
