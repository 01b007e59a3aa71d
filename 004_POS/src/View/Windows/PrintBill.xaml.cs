using System.Windows;

namespace POS.View.Windows
{
    /// <summary>
    /// PrintBill.xaml 的交互逻辑
    /// </summary>
    public partial class PrintBill : Window
    {
        /// <summary>
        /// The constructor only loads the XAML, whose controls bind to Locator.PrintBill.
        /// </summary>
        public PrintBill()
        {
            InitializeComponent();
        }
    }
}
