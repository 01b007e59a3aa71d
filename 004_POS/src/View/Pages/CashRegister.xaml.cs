using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class CashRegister : Page
    {
        /// <summary>
        /// A page with an empty Grid. The constructor just loads the XAML.
        /// </summary>
        public CashRegister()
        {
            InitializeComponent();
        }
    }
}
