using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class validTime : Page
    {
        /// <summary>
        /// A page with an empty Grid. The constructor only loads its XAML.
        /// </summary>
        public validTime()
        {
            InitializeComponent();
        }
    }
}
