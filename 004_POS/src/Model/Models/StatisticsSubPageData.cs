/*
 * Holds one row of figures for the statistics sub-page as bindable properties. Each setter stores
 * the value and then raises PropertyChanged through MVVM Light's ObservableObject, so a bound view
 * refreshes. A row carries a pair of names, a total amount and count, an amount and a count for
 * each of cash, card, WeChat and Alipay, an average amount and a second count. No setter compares
 * the old and new values, so assigning an unchanged value still raises the event.
 */
using GalaSoft.MvvmLight;

namespace POS.Model.Models
{
    /// <summary>
    /// 综合统计二级页面
    /// </summary>
    public class StatisticsSubPageData : ObservableObject
    {
        private string _MT_NAME;

        public string MT_NAME
        {
            get { return _MT_NAME; }
            // The lambda form takes the property name from the expression, so renaming the
            // property keeps the notification in step with it.
            set { _MT_NAME = value; RaisePropertyChanged(() => MT_NAME); }
        }

        private string _UNAME;

        public string UNAME
        {
            get { return _UNAME; }
            set { _UNAME = value; RaisePropertyChanged(() => UNAME); }
        }

        private decimal _money;

        public decimal money
        {
            get { return _money; }
            set { _money = value; RaisePropertyChanged(() => money); }
        }

        private long _count;

        /// <summary>
        /// count is a long, while the per-channel counts below are decimal, so mixing them in
        /// arithmetic promotes the result to decimal.
        /// </summary>
        public long count
        {
            get { return _count; }
            set { _count = value; RaisePropertyChanged(() => count); }
        }

        private decimal _cashMoney;

        public decimal cashMoney
        {
            get { return _cashMoney; }
            set { _cashMoney = value; RaisePropertyChanged(() => cashMoney); }
        }

        private decimal _cashCount;

        public decimal cashCount
        {
            get { return _cashCount; }
            set { _cashCount = value; RaisePropertyChanged(() => cashCount); }
        }

        private decimal _cardMoney;

        public decimal cardMoney
        {
            get { return _cardMoney; }
            set { _cardMoney = value; RaisePropertyChanged(() => cardMoney); }
        }

        private decimal _cardCount;

        public decimal cardCount
        {
            get { return _cardCount; }
            set { _cardCount = value; RaisePropertyChanged(() => cardCount); }
        }

        private decimal _WeChatMoney;

        public decimal WeChatMoney
        {
            get { return _WeChatMoney; }
            set { _WeChatMoney = value; RaisePropertyChanged(() => WeChatMoney); }
        }

        private decimal _WeChatCount;

        public decimal WeChatCount
        {
            get { return _WeChatCount; }
            set { _WeChatCount = value; RaisePropertyChanged(() => WeChatCount); }
        }

        private decimal _AlipayMoney;

        public decimal AlipayMoney
        {
            get { return _AlipayMoney; }
            set { _AlipayMoney = value; RaisePropertyChanged(() => AlipayMoney); }
        }

        private decimal _AlipayCount;

        public decimal AlipayCount
        {
            get { return _AlipayCount; }
            set { _AlipayCount = value; RaisePropertyChanged(() => AlipayCount); }
        }

        private decimal _avgMoney;

        /// <summary>
        /// avgMoney is stored, not computed from money and count, so it stays unchanged when either
        /// of those is set later.
        /// </summary>
        public decimal avgMoney
        {
            get { return _avgMoney; }
            set { _avgMoney = value; RaisePropertyChanged(() => avgMoney); }
        }

        private long _count1;

        /// <summary>
        /// count1 is held separately from count, and nothing in this class links the two values.
        /// </summary>
        public long count1
        {
            get { return _count1; }
            set { _count1 = value; RaisePropertyChanged(() => count1); }
        }
    }
}
