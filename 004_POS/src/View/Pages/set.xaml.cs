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
        /// cmbStore lists set.storeList; choosing a store runs SelectionStoreCmd.
        /// </summary>
        public Set()
        {
            InitializeComponent();
        }
    }
}
