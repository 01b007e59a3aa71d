/*
 * The constructor only loads the INISet page's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class INISet : Page
    {
        public INISet()
        {
            InitializeComponent();
        }
    }
}
