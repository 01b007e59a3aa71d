using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class FlipCard : Page
    {
        /// <summary>
        /// A page with an empty Grid. Its constructor only loads the XAML.
        /// </summary>
        public FlipCard()
        {
            InitializeComponent();
        }
    }
}
