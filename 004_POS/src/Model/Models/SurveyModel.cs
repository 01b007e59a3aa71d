/*
 * Holds the state of a paged survey screen as properties that raise PropertyChanged through MVVM
 * Light. The state covers a date range, the current page, page-count figures, a row of page
 * buttons and the rows for the current page. The constructor starts on page 1 with both dates set
 * to now and fills the page-button list with eight placeholders. SurveyData is a plain row for
 * each date, with an amount for each payment channel and a subtotal.
 */
using GalaSoft.MvvmLight;
using POS.ViewModel.Extend;
using System;

namespace POS.Model.Models
{
    public class SurveyModel : ObservableObject
    {
        public SurveyModel()
        {
            _pageList = new ThreadSafeCollection<PageList>();
            _list = new ThreadSafeCollection<SurveyData>();
            // Pages are counted from 1 here, not from 0.
            pageIndex = 1;
            StartTime = DateTime.Now;
            // DateTime.Now is read a second time, so EndTime can be a few ticks later than
            // StartTime.
            EndTime = DateTime.Now;
            // Adds eight entries with a null pageIndex and state 2; the constructor is the only
            // place that creates them.
            for (int i = 0; i < 8; i++)
            {
                PageList page = new PageList();
                page.pageIndex = null;
                page.state = 2;
                pageList.Add(page);
            }
        }
        private DateTime _StartTime;

        public DateTime StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; RaisePropertyChanged(() => StartTime); }
        }

        private DateTime _EndTime;

        public DateTime EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; RaisePropertyChanged(() => EndTime); }
        }

        private int _pageIndex;

        public int pageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; RaisePropertyChanged(() => pageIndex); }
        }
        private long _pageNumber;

        public long pageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; RaisePropertyChanged(() => pageNumber); }
        }
        private string _ellipsis;
        public string ellipsis
        {
            get { return _ellipsis; }
            set { _ellipsis = value; RaisePropertyChanged(() => ellipsis); }
        }

        private int _deviceCount;

        public int deviceCount
        {
            get { return _deviceCount; }
            set { _deviceCount = value; RaisePropertyChanged(() => deviceCount); }
        }

        private ThreadSafeCollection<PageList> _pageList;

        /// <summary>
        /// Replacing the collection drops the eight constructor-made placeholders, so a new
        /// collection must bring its own entries.
        /// </summary>
        public ThreadSafeCollection<PageList> pageList
        {
            get { return _pageList; }
            set { _pageList = value; RaisePropertyChanged(() => pageList); }
        }

        /// <summary>
        /// 每页显示的数量
        /// </summary>
        public int pageNo = 10;

        private ThreadSafeCollection<SurveyData> _list;

        public ThreadSafeCollection<SurveyData> list
        {
            get { return _list; }
            set { _list = value; RaisePropertyChanged(() => list); }
        }
    }
    /// <summary>
    /// This row class has no change notification, so editing a row's fields after it is in the list
    /// does not refresh a bound view.
    /// </summary>
    public class SurveyData
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string date { get; set; }
        /// <summary>
        /// 现金
        /// </summary>
        public decimal cash { get; set; }
        /// <summary>
        /// 刷卡
        /// </summary>
        public decimal card { get; set; }
        /// <summary>
        /// 微信
        /// </summary>
        public decimal WeChat { get; set; }
        /// <summary>
        /// 支付宝
        /// </summary>
        public decimal Alipay { get; set; }
        /// <summary>
        /// 扣卡
        /// </summary>
        public decimal PXpay { get; set; }
        /// <summary>
        /// 微生活
        /// </summary>
        public decimal WBpay { get; set; }
        /// <summary>
        /// 银联二维码
        /// </summary>
        public decimal bank { get; set; }
        /// <summary>
        /// 小计
        /// </summary>
        public decimal subtotal { get; set; }
    }
}
