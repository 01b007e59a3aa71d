/*
 * Code-behind for the statistics page; it only loads the controls declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    /// <summary>
    /// Statistics.xaml 的交互逻辑
    /// </summary>
    public partial class Statistics : Page
    {
        public Statistics()
        {
            InitializeComponent();
        }
    }
}
