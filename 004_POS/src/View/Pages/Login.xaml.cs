using System.Windows;
using System.Windows.Controls;
using POS.ViewModel;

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

        /// <summary>
        /// PasswordBox.Password cannot be bound: the box shows login.password when the page loads
        /// and hands every change back to it.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            pwd.Password = ((LoginViewModel)DataContext).login.password ?? "";
        }

        private void Pwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((LoginViewModel)DataContext).login.password = pwd.Password;
        }
    }
}
