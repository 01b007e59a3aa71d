using System.Windows;
using System.Windows.Controls;

namespace POS.View.Pages
{
    public partial class DishCard : Page
    {
        /// <summary>
        /// A page with an empty Grid. The constructor loads only the XAML.
        /// </summary>
        public DishCard()
        {
            InitializeComponent();
        }
    }
}
