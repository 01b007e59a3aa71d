/*
 * A bindable pair of nullable decimals used as the item type of CashRegisterModel.recentFlow; each
 * setter stores the value and raises PropertyChanged by name, and null stands for no value.
 */
using GalaSoft.MvvmLight;

namespace POS.Model.Models
{
    public class RecentFlow : ObservableObject
    {

        private decimal? _number;
        public decimal? number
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
        /// 上一笔订单金额
        /// </summary>
        private decimal? _money;
        public decimal? money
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

    }
}
