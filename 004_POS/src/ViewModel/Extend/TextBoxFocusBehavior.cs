/*
 * Closes the focus behavior over TextBox, so IsFocused works on text boxes.
 */
using System.Windows;
using System.Windows.Controls;

namespace POS.ViewModel.Extend
{
    public class TextBoxFocusBehavior : ControlFocusBehaviorBase<TextBox>
    {
    }
}
