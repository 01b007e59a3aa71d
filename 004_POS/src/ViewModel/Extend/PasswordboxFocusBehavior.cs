/*
 * Closes the focus behavior over PasswordBox, so IsFocused works on password boxes.
 */
using System.Windows;
using System.Windows.Controls;

namespace POS.ViewModel.Extend
{
    public class PasswordboxFocusBehavior : ControlFocusBehaviorBase<PasswordBox>
    {

    }
}
