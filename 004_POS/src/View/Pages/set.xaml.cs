using System.Windows;
using System.Windows.Controls;
using POS.Model.Request;
using Newtonsoft.Json;
using POS.Model.Response;
using POS.Model.MySQL;
using POS.ViewModel;
using POS.ViewModel.Mapping;
using POS.ViewModel.DAL;
using System.Windows.Threading;
using System.Windows.Automation.Peers;
using Newtonsoft.Json.Linq;

namespace POS.View.Pages
{
    /// <summary>
    /// set.xaml 的交互逻辑
    /// </summary>
    public partial class Set : Page
    {
        /// <summary>
        /// cmbStore is declared in XAML with no items or binding, so after this call the picker has
        /// nothing to choose.
        /// </summary>
        public Set()
        {
            InitializeComponent();
        }
    }
}
