using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages.StatisticsSubPage
{
    /// <summary>
    /// Detailed.xaml 的交互逻辑
    /// </summary>
    public partial class Detailed : Page
    {
        /// <summary>
        /// StartTime and EndTime are created here, bound to the query's start and end dates.
        /// </summary>
        public Detailed()
        {
            InitializeComponent();
        }
    }
}
