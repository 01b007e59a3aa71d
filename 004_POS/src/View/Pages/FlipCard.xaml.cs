using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class FlipCard : Page
    {
        /// <summary>
        /// Its constructor only loads the XAML, whose controls bind to Locator.FlipCard.
        /// </summary>
        public FlipCard()
        {
            InitializeComponent();
        }
    }
}
