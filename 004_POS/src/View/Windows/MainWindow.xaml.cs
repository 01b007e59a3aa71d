/*
 * Main window: it fills the first screen, and closing it ends the whole application.
 */
using System;
using System.Windows;
namespace POS.View.Windows
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {

            InitializeComponent();
            // Position comes from the first screen's working area, while the size uses the primary
            // screen's full dimensions.
            System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.AllScreens[0].WorkingArea;
            this.Top = workingArea.Top;
            this.Left = workingArea.Left;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
        }

        /// <summary>
        /// Shutdown also ends any other windows that are still open.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
