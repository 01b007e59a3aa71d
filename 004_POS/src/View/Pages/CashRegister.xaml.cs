using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class CashRegister : Page
    {
        /// <summary>
        /// The constructor just loads the XAML, whose controls bind to Locator.CashRegister.
        /// </summary>
        public CashRegister()
        {
            InitializeComponent();
        }
    }
}
