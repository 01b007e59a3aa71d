using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class DishCard : Page
    {
        /// <summary>
        /// The constructor loads only the XAML, whose controls bind to Locator.DishCard.
        /// </summary>
        public DishCard()
        {
            InitializeComponent();
        }
    }
}
