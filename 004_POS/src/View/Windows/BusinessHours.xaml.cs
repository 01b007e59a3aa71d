using System.Windows;

namespace POS.View.Windows
{
    /// <summary>
    /// BusinessHours.xaml 的交互逻辑
    /// </summary>
    public partial class BusinessHours : Window
    {
        /// <summary>
        /// The constructor only loads its XAML, whose list binds to Locator.BusinessHours.
        /// </summary>
        public BusinessHours()
        {
            InitializeComponent();
        }
    }
}
