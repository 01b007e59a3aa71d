/*
 * Loads every tf_mealtimes row, in ascending MT_ID order, into a bindable list once, when the view
 * model is constructed.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using POS.ViewModel.Mapping;
using POS.ViewModel.DAL;
using POS.Model.Request;
using POS.Model.Response;
using POS.Model.MySQL;
using GalaSoft.MvvmLight.Command;
using System.Windows.Controls;
using System.Windows;
using System.Data.SqlClient;
using System.Transactions;
using MySqlX.XDevAPI.Relational;

namespace POS.ViewModel
{
    public class BusinessHoursViewModel : ViewModelBase
    {
        private List<tf_mealtimes> _list;
        public BusinessHoursViewModel()
        {
            string sql = "select * from tf_mealtimes order by MT_ID asc;";
            // Assigning through the property rather than _list raises PropertyChanged, so bound
            // controls pick up the rows.
            list = SqlDbHelper.GetList<tf_mealtimes>(sql);
        }
        #region 属性
        public List<tf_mealtimes> list
        {
            get { return _list; }
            // Only replacing the whole list raises a notification. Adding items to or removing
            // items from it does not.
            set { _list = value; RaisePropertyChanged(() => list); }
        }
        #endregion
    }
}
