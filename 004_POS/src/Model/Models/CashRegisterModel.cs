/*
 * Holds the bindable state of the cash-register screen: the current sale's counts and amounts, the
 * operator and flow number, tab and focus flags, and three collections for order lines, shortcut
 * buttons and recent customer flow. Every property except totalMember stores its value in a
 * private field and then calls the MvvmLight ObservableObject RaisePropertyChanged with a lambda,
 * so the raised event carries that property's name and bound views refresh. The setters do no
 * comparison or validation, so assigning the same value again still raises a notification, and any
 * value is accepted, including null or negative numbers. No property derives from another, so
 * totals, change and balances are only as current as the code that writes them.
 */
using GalaSoft.MvvmLight;
using POS.Model.MySQL;
using POS.ViewModel.Extend;
using System.Collections.Generic;

namespace POS.Model.Models
{
    /// <summary>
    /// 收银
    /// </summary>
    public class CashRegisterModel : ObservableObject
    {
        /// <summary>
        /// Creates the three collections so that list, btnlist and recentFlow are never null on a
        /// new instance; it writes the fields directly, so no change notifications are raised
        /// during construction.
        /// </summary>
        public CashRegisterModel()
        {
            _list = new ThreadSafeCollection<commodities>();
            // btnlist is a plain List, which does not implement INotifyCollectionChanged, so
            // bindings do not see buttons being added or removed; only assigning a new list
            // through the setter raises a change.
            _btnlist = new List<commodity_record>();
            _recentFlow = new ThreadSafeCollection<RecentFlow>();
        }

        /// <summary>
        /// 房间提示数量
        /// </summary>
        private string _tips;
        public string tips
        {
            get
            {
                return _tips;
            }
            set
            {
                _tips = value;
                RaisePropertyChanged(() => this.tips);
            }
        }

        /// <summary>
        /// 商品数量
        /// </summary>
        private int? _count;
        /// <summary>
        /// Nullable, so null means no quantity has been set, which is not the same as zero; nothing
        /// here keeps it in step with the number of items in list.
        /// </summary>
        public int? count
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
                RaisePropertyChanged(() => this.count);
            }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        private double? _total;
        /// <summary>
        /// total and total2 are written independently and neither is recalculated when list
        /// changes, so after a line is added or removed the caller must assign them again.
        /// </summary>
        public double? total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
                RaisePropertyChanged(() => this.total);
            }
        }

        /// <summary>
        /// 小计
        /// </summary>
        private double? _total2;
        public double? total2
        {
            get
            {
                return _total2;
            }
            set
            {
                _total2 = value;
                RaisePropertyChanged(() => this.total2);
            }
        }

        /// <summary>
        /// An auto-property with no RaisePropertyChanged call, so views bound to it keep showing
        /// the old value after it is reassigned.
        /// </summary>
        public double totalMember { get; set; }

        /// <summary>
        /// 流水单号
        /// </summary>
        private string _number;
        public string number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
                RaisePropertyChanged(() => this.number);
            }
        }

        /// <summary>
        /// 操作员
        /// </summary>
        private string _name;
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged(() => this.name);
            }
        }

        /// <summary>
        /// 余额
        /// </summary>
        private double? _balance;
        public double? balance
        {
            get
            {
                return _balance;
            }
            set
            {
                _balance = value;
                RaisePropertyChanged(() => this.balance);
            }
        }

        /// <summary>
        /// 应收
        /// </summary>
        private double? _receivable;
        /// <summary>
        /// receivable, netReceipts and giveChange are separate stored values; for example, with
        /// receivable 18 and netReceipts 20 the model keeps whatever giveChange was last assigned
        /// until code sets it to 2.
        /// </summary>
        public double? receivable
        {
            get
            {
                return _receivable;
            }
            set
            {
                _receivable = value;
                RaisePropertyChanged(() => this.receivable);
            }
        }

        /// <summary>
        /// 实收
        /// </summary>
        private double? _netReceipts;
        public double? netReceipts
        {
            get
            {
                return _netReceipts;
            }
            set
            {
                _netReceipts = value;
                RaisePropertyChanged(() => this.netReceipts);
            }
        }

        /// <summary>
        /// 找零
        /// </summary>
        private double? _giveChange;
        public double? giveChange
        {
            get
            {
                return _giveChange;
            }
            set
            {
                _giveChange = value;
                RaisePropertyChanged(() => this.giveChange);
            }
        }

        /// <summary>
        /// 收银钱数
        /// </summary>
        private string _money;
        /// <summary>
        /// Unlike the nullable doubles around it, this amount is held as a string, so text that is
        /// not a number can be stored; any conversion is done by the code that reads it.
        /// </summary>
        public string money
        {
            get
            {
                return _money;
            }
            set
            {
                _money = value;
                RaisePropertyChanged(() => this.money);
            }
        }

        /// <summary>
        /// 客流
        /// </summary>
        private int _passengerFlow;
        /// <summary>
        /// A non-nullable int, so it starts at 0 rather than null.
        /// </summary>
        public int passengerFlow
        {
            get
            {
                return _passengerFlow;
            }
            set
            {
                _passengerFlow = value;
                RaisePropertyChanged(() => this.passengerFlow);
            }
        }
        /// <summary>
        /// 定价出售提示文字
        /// </summary>
        private string _fixedPriceTips;
        public string fixedPriceTips
        {
            get
            {
                return _fixedPriceTips;
            }
            set
            {
                _fixedPriceTips = value;
                RaisePropertyChanged(() => this.fixedPriceTips);
            }
        }

        /// <summary>
        /// tabIndex, TbtnIsChecked and isFocus are view-state values; they start at 0 and false and
        /// change only when assigned.
        /// </summary>
        private int _tabIndex;
        public int tabIndex
        {
            get
            {
                return _tabIndex;
            }
            set
            {
                _tabIndex = value;
                RaisePropertyChanged(() => this.tabIndex);
            }
        }

        private bool _TbtnIsChecked;
        public bool TbtnIsChecked
        {
            get
            {
                return _TbtnIsChecked;
            }
            set
            {
                _TbtnIsChecked = value;
                RaisePropertyChanged(() => this.TbtnIsChecked);
            }
        }

        /// <summary>
        /// 商品订单列表
        /// </summary>
        private ThreadSafeCollection<commodities> _list;
        /// <summary>
        /// Assigning a new collection through the setter tells the binding to switch to it; any
        /// code that kept the old reference goes on editing a collection the view no longer shows.
        /// </summary>
        public ThreadSafeCollection<commodities> list
        {
            get
            {
                return _list;
            }
            set
            {
                _list = value;
                RaisePropertyChanged(() => this.list);
            }
        }

        /// <summary>
        /// 商品快捷按键
        /// </summary>
        private List<commodity_record> _btnlist;
        public List<commodity_record> btnlist
        {
            get
            {
                return _btnlist;
            }
            set
            {
                _btnlist = value;
                RaisePropertyChanged(() => this.btnlist);
            }
        }

        /// <summary>
        /// 最近客流
        /// </summary>
        private ThreadSafeCollection<RecentFlow> _recentFlow;
        /// <summary>
        /// Works like list: replacing the collection raises a notification, and references to the
        /// previous collection are left detached from the view.
        /// </summary>
        public ThreadSafeCollection<RecentFlow> recentFlow
        {
            get
            {
                return _recentFlow;
            }
            set
            {
                _recentFlow = value;
                RaisePropertyChanged(() => this.recentFlow);
            }
        }

        /// <summary>
        /// 上一笔订单数量
        /// </summary>
        private int _upOrderNumber;
        /// <summary>
        /// upOrderNumber and upOrderMoney are non-nullable, so they read 0 until the first order's
        /// values are assigned.
        /// </summary>
        public int upOrderNumber
        {
            get
            {
                return _upOrderNumber;
            }
            set
            {
                _upOrderNumber = value;
                RaisePropertyChanged(() => this.upOrderNumber);
            }
        }

        /// <summary>
        /// 上一笔订单金额
        /// </summary>
        private double _upOrderMoney;
        public double upOrderMoney
        {
            get
            {
                return _upOrderMoney;
            }
            set
            {
                _upOrderMoney = value;
                RaisePropertyChanged(() => this.upOrderMoney);
            }
        }

        private bool _isFocus;
        public bool isFocus
        {
            get
            {
                return _isFocus;
            }
            set
            {
                _isFocus = value;
                RaisePropertyChanged(() => this.isFocus);
            }
        }
    }
}
