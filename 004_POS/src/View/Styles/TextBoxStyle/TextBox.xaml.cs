using POS.Model.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POS.View.Styles.TextBoxStyle
{
    public partial class txtBtnClick : ResourceDictionary
    {
        /// <summary>
        /// The + button adds one to the templated TextBox, but only while
        /// CashRegisterVariable.numberState is true.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (CashRegisterVariable.numberState)
            {
                DependencyObject dependencyObject = VisualTreeHelper.GetParent(sender as Button);
                if (dependencyObject != null)
                {
                    // The parent's parent is the TextBox itself: Button, then StackPanel, then
                    // TextBox, as laid out in TextBox.xaml. Changing that nesting breaks this
                    // cast.
                    DependencyObject dependencyObjects = VisualTreeHelper.GetParent(dependencyObject);
                    if (dependencyObjects != null)
                    {
                        TextBox tb = (TextBox)dependencyObjects;
                        int i = 0;
                        // Empty text counts as 0, so + on an empty box gives 1.
                        if (tb.Text != "")
                        {
                            i = int.Parse(tb.Text);
                        }
                        i++;
                        tb.Text = i.ToString();
                    }
                }
            }
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (CashRegisterVariable.numberState)
            {
                DependencyObject dependencyObject = VisualTreeHelper.GetParent(sender as Button);
                if (dependencyObject != null)
                {
                    DependencyObject dependencyObjects = VisualTreeHelper.GetParent(dependencyObject);
                    if (dependencyObjects != null)
                    {
                        TextBox tb = (TextBox)dependencyObjects;
                        int i = 0;
                        if (tb.Text != "")
                        {
                            i = int.Parse(tb.Text);
                        }
                        // From 1 or less (an empty box counts as 0), minus asks before removing the
                        // item. OK sets "0" and Cancel leaves the number as it was.
                        if(i <= 1)
                        {
                            if (MessageBox.Show("是否移除此商品？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                tb.Text = "0";
                            }
                            return;
                        }
                        i--;
                        tb.Text = i.ToString();
                    }
                }
            }
        }
    }
}
