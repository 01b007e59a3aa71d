/*
 * The constructor only loads the Help page's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class Help : Page
    {
        public Help()
        {
            InitializeComponent();
        }
    }
}
