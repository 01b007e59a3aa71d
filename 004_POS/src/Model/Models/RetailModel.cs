/*
 * Holds retail query state for binding: a start and end time, the result rows, and paging fields.
 * The page fields are the current index, a page total, the page button list and an ellipsis text.
 * The constructor fills pageList with blank placeholder entries.
 */
using GalaSoft.MvvmLight;
using POS.Model.MySQL;
using POS.Model.Response;
using POS.ViewModel.Extend;
using System;

namespace POS.Model.Models
{
    public class RetailModel : ObservableObject
    {
        private DateTime _StartTime;
        public DateTime StartTime { get { return _StartTime; }set { _StartTime = value; RaisePropertyChanged(() => StartTime); } }

        private DateTime _EndTime;
        public DateTime EndTime { get { return _EndTime; }set { _EndTime = value; RaisePropertyChanged(() => EndTime); } }
            
        private ThreadSafeCollection<RetailData> _list;
        public ThreadSafeCollection<RetailData> list { get { return _list; } set { _list = value; RaisePropertyChanged(() => list); } }

        private int _pageIndex;
        public int pageIndex { get { return _pageIndex; } set { _pageIndex = value; RaisePropertyChanged(() => pageIndex); } }
        /// <summary>
        /// pageNo is a plain field, so changing it raises no notification. It is read only when the
        /// constructor sizes the placeholder list.
        /// </summary>
        public int pageNo = 10;
        private long _pageNumber;
        public long pageNumber { get { return _pageNumber; } set { _pageNumber = value; RaisePropertyChanged(() => pageNumber); } }
        private ThreadSafeCollection<PageList> _pageList;
        public ThreadSafeCollection<PageList> pageList { get { return _pageList; } set { _pageList = value; RaisePropertyChanged(() => pageList); } }
        private string _ellipsis;
        public string ellipsis { get { return _ellipsis; } set { _ellipsis = value; RaisePropertyChanged(() => ellipsis); } }

        public RetailModel()
        {
            _list = new ThreadSafeCollection<RetailData>();
            _pageList = new ThreadSafeCollection<PageList>();
            // Both times are set to the current moment, so the initial range covers about one
            // instant until the user changes it.
            StartTime = DateTime.Now;
            EndTime = DateTime.Now;
            pageIndex = 1;
            // With pageNo at 10, this adds 10 - 2 = 8 placeholders. It must run after _pageList is
            // created above, or the Add would hit null.
            for (int i = 0; i < pageNo - 2; i++)
            {
                PageList m = new PageList();
                // Each placeholder has no page number and a state of 2.
                m.pageIndex = null;
                m.state = 2;
                pageList.Add(m);
            }
        }
    }

    /// <summary>
    /// Rows raise no change notifications, so editing a row after it is added will not refresh a
    /// bound view.
    /// </summary>
    public class RetailData
    {
        public string CI_NAME { get; set; }
        public double number { get; set; }
        public double total { get; set; }
    }
}
