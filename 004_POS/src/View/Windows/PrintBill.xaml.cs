using System.Windows;

namespace POS.View.Windows
{
    /// <summary>
    /// PrintBill.xaml 的交互逻辑
    /// </summary>
    public partial class PrintBill : Window
    {
        /// <summary>
        /// A window with an empty Grid. The constructor only loads the XAML.
        /// </summary>
        public PrintBill()
        {
            InitializeComponent();
        }
    }
}
