/*
 * Bindable state for a statistics sub-page: a start and end time, a user label, a selected user
 * record, the result rows and the user list. The constructor creates both collections, sets the
 * label to "营业员" and sets both times to now.
 */
using GalaSoft.MvvmLight;
using POS.Model.MySQL;
using POS.ViewModel.Extend;
using System;

namespace POS.Model.Models
{
    public class StatisticsSubPageModel : ObservableObject
    {
        private DateTime _StartTime;
        public DateTime StartTime { get { return _StartTime; }set { _StartTime = value; RaisePropertyChanged(() => StartTime); } }

        private DateTime _EndTime;
        public DateTime EndTime { get { return _EndTime; }set { _EndTime = value; RaisePropertyChanged(() => EndTime); } }

        private string _user;
        public string user { get { return _user; } set { _user = value; RaisePropertyChanged(() => user); } }

        /// <summary>
        /// This is null until a user is chosen. It is separate from user, so setting one does not
        /// update the other.
        /// </summary>
        private tf_userinfo _tf_Userinfo;
        public tf_userinfo tf_Userinfo { get { return _tf_Userinfo; } set { _tf_Userinfo = value; RaisePropertyChanged(() => tf_Userinfo); } }

        private ThreadSafeCollection<StatisticsSubPageData> _list;
        /// <summary>
        /// The collection is created in the constructor, so bindings can read it from the start.
        /// </summary>
        public ThreadSafeCollection<StatisticsSubPageData> list { get { return _list; } set { _list = value; RaisePropertyChanged(() => list); } }

        private ThreadSafeCollection<tf_userinfo> _userList;
        public ThreadSafeCollection<tf_userinfo> userList { get { return _userList; } set { _userList = value; RaisePropertyChanged(() => userList); } }

        public StatisticsSubPageModel()
        {
            _list = new ThreadSafeCollection<StatisticsSubPageData>();
            _userList = new ThreadSafeCollection<tf_userinfo>();
            // This goes through the property, so a bound field shows this default text at once.
            user = "营业员";
            StartTime = DateTime.Now;
            // Both ends start at the same moment, so a query run before editing covers about one
            // instant.
            EndTime = DateTime.Now;
        }
    }
}
