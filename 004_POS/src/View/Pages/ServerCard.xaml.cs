using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    /// <summary>
    /// ServerCard.xaml 的交互逻辑
    /// </summary>
    public partial class ServerCard : Page
    {
        /// <summary>
        /// The constructor only loads this page's XAML, whose controls bind to Locator.ServerCard.
        /// </summary>
        public ServerCard()
        {
            InitializeComponent();
        }
    }
}
