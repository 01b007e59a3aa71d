/*
 * Nested bindable data: a DishCardModel holds a message and a list of DishCardTab, each tab holds
 * a header and a list of DishCardData items with an id and a name. Each constructor creates its
 * own list, so a new object starts with an empty list rather than null.
 */
using System.Collections.Generic;

namespace POS.Model.Models
{
    public class DishCardModel:GalaSoft.MvvmLight.ObservableObject
    {
        private string _msg;
        public string msg
        {
            get { return _msg; }
            set { _msg = value;RaisePropertyChanged(() => msg); }
        }
        /// <summary>
        /// A plain List raises no collection-change events, so adding to it does not refresh
        /// bindings; only assigning a new list through the setter raises PropertyChanged.
        /// </summary>
        private List<DishCardTab> _list;
        public List<DishCardTab> list
        {
            get { return _list; }
            set { _list = value;RaisePropertyChanged(() => list); }
        }
        public DishCardModel()
        {
            _list = new List<DishCardTab>();
        }
    }
    public class DishCardTab: GalaSoft.MvvmLight.ObservableObject
    {
        private string _header;
        public string header
        {
            get { return _header; }
            set { _header = value;RaisePropertyChanged(() => header); }
        }
        private List<DishCardData> _list;
        public List<DishCardData> list
        {
            get { return _list; }
            set { _list = value;RaisePropertyChanged(() => list); }
        }
        public DishCardTab()
        {
            _list = new List<DishCardData>();
        }
    }
    public class DishCardData : GalaSoft.MvvmLight.ObservableObject
    {
        private string _CI_ID;
        public string CI_ID
        {
            get { return _CI_ID; }
            set { _CI_ID = value;RaisePropertyChanged(()=>CI_ID); }
        }
        private string _CI_NAME;

        public string CI_NAME
        {
            get { return _CI_NAME; }
            set { _CI_NAME = value;RaisePropertyChanged(() => CI_NAME); }
        }
    }
}
