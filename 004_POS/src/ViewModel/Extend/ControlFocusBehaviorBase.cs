/*
 * Provides an attached IsFocused flag for controls of type T. Setting it to true gives that
 * control keyboard focus, so a view model can move focus through a binding.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace POS.ViewModel.Extend
{
    public class ControlFocusBehaviorBase<T> : Behavior<FrameworkElement> where T : Control
    {
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(ControlFocusBehaviorBase<T>),
                new PropertyMetadata(IsFocusedPropertyChanged));

        private static void IsFocusedPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // The flag is ignored on elements that are not a T.
            var control = dependencyObject as T;
            if (control == null)
            {
                return;
            }

            // Only a change to true moves focus. A change to false does nothing, so the flag must
            // go false and then true again to refocus.
            var gotFocus = e.NewValue is bool && (bool)e.NewValue;
            if (gotFocus)
            {
                control.Focus();
            }
        }

        public static bool GetIsFocused(T p)
        {
            return p.GetValue(IsFocusedProperty) as bool? ?? false;
        }

        public static void SetIsFocused(T p, bool value)
        {
            p.SetValue(IsFocusedProperty, value);
        }
    }
}
