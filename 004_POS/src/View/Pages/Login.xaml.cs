using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class Login : Page
    {
        /// <summary>
        /// A page holding the tab_01 TabControl. The constructor only loads XAML.
        /// </summary>
        public Login()
        {
            InitializeComponent();
        }
    }
}
