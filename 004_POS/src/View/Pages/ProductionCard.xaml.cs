using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    /// <summary>
    /// ProductionCard.xaml 的交互逻辑
    /// </summary>
    public partial class ProductionCard : Page
    {
        /// <summary>
        /// The constructor only loads this page's XAML, whose controls bind to Locator.ProductionCard.
        /// </summary>
        public ProductionCard()
        {
            InitializeComponent();
        }
    }
}
