using System.Windows;

namespace POS.View.Windows
{
    /// <summary>
    /// BusinessHours.xaml 的交互逻辑
    /// </summary>
    public partial class BusinessHours : Window
    {
        /// <summary>
        /// A window with an empty Grid. The constructor only loads its XAML.
        /// </summary>
        public BusinessHours()
        {
            InitializeComponent();
        }
    }
}
