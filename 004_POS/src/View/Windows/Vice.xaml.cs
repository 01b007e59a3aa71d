/*
 * Secondary window: it is placed on the second screen when one exists and hidden when only one
 * screen is present.
 */
using System.Windows.Forms;

namespace POS.View.Windows
{
    /// <summary>
    /// Vice.xaml 的交互逻辑
    /// </summary>
    public partial class Vice: System.Windows.Window
    {
        public Vice()
        {
            InitializeComponent();
            if(Screen.AllScreens.Length > 1)
            {
                // Position comes from screen index 1, but the size copies the primary screen's
                // dimensions.
                System.Drawing.Rectangle workingArea = Screen.AllScreens[1].WorkingArea;
                this.Top = workingArea.Top;
                this.Left = workingArea.Left;
                this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                this.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
            }
            else
            {
                Hide();
            }            
        }
    }
}
