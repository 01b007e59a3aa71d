/*
 * Represents one product line of an order as a bindable object: category, name, quantity, unit and
 * member prices with their subtotals, flags for order state and closability, and two identifiers.
 * Each setter stores the value and raises PropertyChanged through MvvmLight, with no checks and no
 * updates to other properties. CashRegisterModel.list and CashRegisterVariable.orderList both hold
 * objects of this type.
 */
using GalaSoft.MvvmLight;
using POS.Model.MySQL;

namespace POS.Model.Models
{
    /// <summary>
    /// 商品实体
    /// </summary>
    public class commodities : ObservableObject
    {
        /// <summary>
        /// 大类
        /// </summary>
        private string _type;
        public string type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                RaisePropertyChanged(() => this.type);
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        private string _tradeName;
        public string tradeName
        {
            get
            {
                return _tradeName;
            }
            set
            {
                _tradeName = value;
                RaisePropertyChanged(() => this.tradeName);
            }
        }

        /// <summary>
        /// 商品数量
        /// </summary>
        private int _number;
        /// <summary>
        /// No bounds are applied, so zero or negative quantities are stored as given.
        /// </summary>
        public int number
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
        /// 单价
        /// </summary>
        private double _unitPrice;
        /// <summary>
        /// Prices and subtotals are doubles, so a sum such as 0.1 + 0.2 is not exactly 0.3; any
        /// rounding for display or payment is done by the callers.
        /// </summary>
        public double unitPrice
        {
            get
            {
                return _unitPrice;
            }
            set
            {
                _unitPrice = value;
                RaisePropertyChanged(() => this.unitPrice);
            }
        }
        /// <summary>
        /// 小计
        /// </summary>
        private double _subtotal;
        /// <summary>
        /// Not derived from number and unitPrice; for example, changing number from 2 to 3 at
        /// unitPrice 4.5 leaves subtotal at 9 until the caller writes 13.5.
        /// </summary>
        public double subtotal
        {
            get
            {
                return _subtotal;
            }
            set
            {
                _subtotal = value;
                RaisePropertyChanged(() => this.subtotal);
            }
        }

        /// <summary>
        /// 会员单价
        /// </summary>
        private double _unitPriceMember;
        public double unitPriceMember
        {
            get
            {
                return _unitPriceMember;
            }
            set
            {
                _unitPriceMember = value;
                RaisePropertyChanged(() => this.unitPriceMember);
            }
        }

        /// <summary>
        /// 会员小计
        /// </summary>
        private double _subtotalMember;
        /// <summary>
        /// Also stored, not computed, so it stays in step with number and unitPriceMember only when
        /// the caller reassigns it after either one changes.
        /// </summary>
        public double subtotalMember
        {
            get
            {
                return _subtotalMember;
            }
            set
            {
                _subtotalMember = value;
                RaisePropertyChanged(() => this.subtotalMember);
            }
        }

        /// <summary>
        /// 下单状态
        /// </summary>
        private bool _state;
        /// <summary>
        /// state and close both read false on a new instance, including the fixedPrice object that
        /// Initialization creates.
        /// </summary>
        public bool state
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                RaisePropertyChanged(() => this.state);
            }
        }

        /// <summary>
        /// 可关闭
        /// </summary>
        private bool _close;
        public bool close
        {
            get
            {
                return _close;
            }
            set
            {
                _close = value;
                RaisePropertyChanged(() => this.close);
            }
        }

        /// <summary>
        /// CDR_NO and CHIP_ID are plain strings that stay null until assigned; each setter notifies
        /// bindings without checking the format.
        /// </summary>
        private string _CDR_NO;
        public string CDR_NO
        {
            get
            {
                return _CDR_NO;
            }
            set
            {
                _CDR_NO = value;
                RaisePropertyChanged(() => this.CDR_NO);
            }
        }

        private string _CHIP_ID;
        public string CHIP_ID
        {
            get
            {
                return _CHIP_ID;
            }
            set
            {
                _CHIP_ID = value;
                RaisePropertyChanged(() => this.CHIP_ID);
            }
        }
    }
}
