/*
 * Holds the bindable state of a paged record-detail screen: selected values (date range, user,
 * meal time, payment type), paging numbers, the current rows of tf_consume_card_record, the option
 * lists to choose from, and fixed lookup tables between payment-type labels and codes. Each
 * property setter stores its value and then raises PropertyChanged through MvvmLight's
 * ObservableObject, so bound views refresh on every assignment, even when the value is unchanged.
 * The constructor fills the option list and lookup tables and seeds eight empty PageList slots, so
 * no other call is needed before binding.
 */
using GalaSoft.MvvmLight;
using POS.Model.MySQL;
using POS.ViewModel.Extend;
using System;
using System.Collections.Generic;
using System.Windows;

namespace POS.Model.Models
{
    public class DetailedModel : ObservableObject
    {
        private DateTime _StartTime;
        public DateTime StartTime
        {
            get { return _StartTime; }
            set
            {
                _StartTime = value;
                RaisePropertyChanged(() => StartTime);
            }
        }
        private DateTime _EndTime;
        public DateTime EndTime
        {
            get { return _EndTime; }
            set
            {
                _EndTime = value;
                RaisePropertyChanged(() => EndTime);
            }
        }
        /// <summary>
        /// Starts as a placeholder label set by the constructor rather than null; mealTime and
        /// payType follow the same pattern.
        /// </summary>
        private string _user;
        public string user
        {
            get { return _user; }
            set
            {
                _user = value;
                RaisePropertyChanged(() => user);
            }
        }
        private string _mealTime;
        public string mealTime
        {
            get { return _mealTime; }
            set
            {
                _mealTime = value;
                RaisePropertyChanged(() => mealTime);
            }
        }
        /// <summary>
        /// Holds a label, not a code; payTypeMap converts it, and both the starting placeholder and
        /// the last payTypeList entry convert to the empty code.
        /// </summary>
        private string _payType;
        public string payType
        {
            get { return _payType; }
            set
            {
                _payType = value;
                RaisePropertyChanged(() => payType);
            }
        }
        /// <summary>
        /// Starts at 1, set through this setter by the constructor.
        /// </summary>
        private int _pageIndex;
        public int pageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                RaisePropertyChanged(() => pageIndex);
            }
        }
        private long _pageNumber;
        public long pageNumber
        {
            get { return _pageNumber; }
            set
            {
                _pageNumber = value;
                RaisePropertyChanged(() => pageNumber);
            }
        }
        /// <summary>
        /// Starts with eight PageList slots whose pageIndex is null and state is 2, added by the
        /// constructor loop.
        /// </summary>
        private ThreadSafeCollection<PageList> _pageList;
        public ThreadSafeCollection<PageList> pageList
        {
            get { return _pageList; }
            set
            {
                _pageList = value;
                RaisePropertyChanged(() => pageList);
            }
        }
        private ThreadSafeCollection<tf_consume_card_record> _list;
        public ThreadSafeCollection<tf_consume_card_record> list
        {
            get { return _list; }
            set
            {
                _list = value;
                RaisePropertyChanged(() => list);
            }
        }
        private ThreadSafeCollection<string> _payTypeList;
        public ThreadSafeCollection<string> payTypeList
        {
            get { return _payTypeList; }
            set
            {
                _payTypeList = value;
                RaisePropertyChanged(() => payTypeList);
            }
        }
        private ThreadSafeCollection<tf_userinfo> _userList;
        public ThreadSafeCollection<tf_userinfo> userList
        {
            get { return _userList; }
            set
            {
                _userList = value;
                RaisePropertyChanged(() => userList);
            }
        }
        private ThreadSafeCollection<tf_mealtimes> _mealTimeList;
        public ThreadSafeCollection<tf_mealtimes> mealTimeList
        {
            get { return _mealTimeList; }
            set
            {
                _mealTimeList = value;
                RaisePropertyChanged(() => mealTimeList);
            }
        }
        private tf_userinfo _tf_Userinfo;
        public tf_userinfo tf_Userinfo
        {
            get { return _tf_Userinfo; }
            set
            {
                _tf_Userinfo = value;
                RaisePropertyChanged(() => tf_Userinfo);
            }
        }
        private tf_mealtimes _tf_Mealtime;
        public tf_mealtimes tf_Mealtime
        {
            get { return _tf_Mealtime; }
            set
            {
                _tf_Mealtime = value;
                RaisePropertyChanged(() => tf_Mealtime);
            }
        }
        private string _ellipsis;
        public string ellipsis
        {
            get { return _ellipsis; }
            set { _ellipsis = value; RaisePropertyChanged(() => ellipsis); }
        }
        private string _tips;
        public string tips
        {
            get { return _tips; }
            set { _tips = value; RaisePropertyChanged(() => tips); }
        }
        /// <summary>
        /// A two-way table in one dictionary, holding label-to-code and code-to-label pairs. This
        /// works only while no label equals a code string; adding such a label would make Add throw
        /// ArgumentException in the constructor. Reading any other key through the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, string> payTypeMap;
        /// <summary>
        /// Maps the status codes "0", "1" and "2" to display text and has no reverse entries.
        /// </summary>
        public Dictionary<string, string> payState;
        /// <summary>
        /// A plain field starting at 10; unlike the properties, changing it raises no
        /// PropertyChanged.
        /// </summary>
        public int pageNo = 10;
        public DetailedModel()
        {
            // The collections and dictionaries are created first because the Add calls and the
            // loop below write into them; assigning the backing fields directly also skips the
            // change notification for them.
            _pageList = new ThreadSafeCollection<PageList>();
            _list = new ThreadSafeCollection<tf_consume_card_record>();
            _payTypeList = new ThreadSafeCollection<string>();
            _userList = new ThreadSafeCollection<tf_userinfo>();
            _mealTimeList = new ThreadSafeCollection<tf_mealtimes>();
            payTypeMap = new Dictionary<string, string>();
            payState = new Dictionary<string, string>();
            user = "营业员";
            mealTime="餐次";
            payType = "支付方式";
            pageIndex = 1;
            // DateTime.Now is read twice, so EndTime can be a few ticks later than StartTime
            // rather than equal to it.
            StartTime = DateTime.Now;
            EndTime = DateTime.Now;
            // Bindings see the options in this order, with the catch-all label last.
            _payTypeList.Add("现金");
            _payTypeList.Add("会员卡");
            _payTypeList.Add("微信");
            _payTypeList.Add("支付宝");
            _payTypeList.Add("银行卡");
            _payTypeList.Add("培训人员");
            _payTypeList.Add("外包人员");
            _payTypeList.Add("全部");
            payTypeMap.Add("现金", "0");
            payTypeMap.Add("会员卡", "1");
            payTypeMap.Add("微信", "2");
            payTypeMap.Add("支付宝", "3");
            payTypeMap.Add("银行卡", "4");
            payTypeMap.Add("培训人员", "8");
            payTypeMap.Add("外包人员", "9");
            // The placeholder that payType starts with and the catch-all label both map to the
            // empty code, so having made no choice and choosing all give the same code.
            payTypeMap.Add("支付方式", "");
            payTypeMap.Add("全部", "");
            payTypeMap.Add("0", "现金");
            payTypeMap.Add("1", "会员卡");
            payTypeMap.Add("2", "微信");
            payTypeMap.Add("3", "支付宝");
            payTypeMap.Add("4", "银行卡");
            payTypeMap.Add("8", "培训人员");
            payTypeMap.Add("9", "外包人员");
            // The reverse entry for the empty code returns the catch-all label, not the
            // placeholder; for example, converting the placeholder to a code gives "", and
            // converting "" back gives the last payTypeList entry.
            payTypeMap.Add("", "全部");
            payState.Add("0", "处理中");
            payState.Add("1", "成功");
            payState.Add("2", "失败");
            // The slot count is fixed at eight here and does not depend on pageNumber; slots are
            // added through the pageList getter.
            for (int i = 0; i < 8; i++)
            {
                PageList model = new PageList();
                model.pageIndex = null;
                model.state = 2;
                pageList.Add(model);
            }
        }
    }

    #region 详情数据
    /// <summary>
    /// One slot in pageList: a nullable page number, so a slot can hold no page, and an integer
    /// state, which the constructor sets to 2 for empty slots.
    /// </summary>
    public class PageList: ObservableObject
    {
        private int? _pageIndex;
        public int? pageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                RaisePropertyChanged(() => pageIndex);
            }
        }
        private int _state;
        public int state
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged(() => state);
            }
        }
    }
    #endregion
}
