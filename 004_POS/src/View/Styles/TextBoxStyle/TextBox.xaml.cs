/*
 * Click handlers for plus and minus buttons placed inside a TextBox template, which step the
 * quantity typed in that box. Both do nothing unless CashRegisterVariable.numberState is true, and
 * both find the box by climbing two visual parents from the clicked button.
 */
using POS.Model.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POS.View.Styles.TextBoxStyle
{
    public partial class txtBtnClick : ResourceDictionary
    {
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (CashRegisterVariable.numberState)
            {
                // Button to panel to TextBox: the cast below throws if the grandparent is not a
                // TextBox.
                DependencyObject panel = VisualTreeHelper.GetParent(sender as Button);
                if (panel != null)
                {
                    DependencyObject textBoxObject = VisualTreeHelper.GetParent(panel);
                    if (textBoxObject != null)
                    {
                        TextBox tb = (TextBox)textBoxObject;
                        int number = 0;
                        // An empty box counts as 0, so the first plus gives "1"; "3" becomes "4".
                        // Text that is not a whole number makes int.Parse throw.
                        if (tb.Text != "")
                        {
                            number = int.Parse(tb.Text);
                        }
                        number++;
                        tb.Text = number.ToString();
                    }
                }
            }
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (CashRegisterVariable.numberState)
            {
                DependencyObject panel = VisualTreeHelper.GetParent(sender as Button);
                if (panel != null)
                {
                    DependencyObject textBoxObject = VisualTreeHelper.GetParent(panel);
                    if (textBoxObject != null)
                    {
                        TextBox tb = (TextBox)textBoxObject;
                        int number = 0;
                        if (tb.Text != "")
                        {
                            // As in BtnAdd_Click, an empty box parses as 0 and non-numeric text
                            // throws.
                            number = int.Parse(tb.Text);
                        }
                        // From 1 or less (an empty box counts as 0), minus asks before removing the
                        // item. OK sets "0" and Cancel leaves the number as it was.
                        if(number <= 1)
                        {
                            if (MessageBox.Show("是否移除此商品？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                tb.Text = "0";
                            }
                            return;
                        }
                        // Only reached for values of 2 or more, e.g. "3" becomes "2".
                        number--;
                        tb.Text = number.ToString();
                    }
                }
            }
        }
    }
}
