using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class validTime : Page
    {
        /// <summary>
        /// The constructor only loads its XAML, whose controls bind to Locator.validTime.
        /// </summary>
        public validTime()
        {
            InitializeComponent();
        }
    }
}
