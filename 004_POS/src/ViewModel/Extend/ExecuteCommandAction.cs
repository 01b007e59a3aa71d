/*
 * A trigger action that runs the bound ICommand with the bound CommandParameter when its trigger
 * fires, checking CanExecute first.
 */
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace POS.ViewModel.Extend
{
    public class ExecuteCommandAction : TargetedTriggerAction<UIElement>
    {
        /// <summary>
        /// These are registered as attached properties but are read and written through the
        /// instance wrappers below, so bindings set on the action itself feed Invoke.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
           DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(ExecuteCommandAction), new FrameworkPropertyMetadata());
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(ExecuteCommandAction), new FrameworkPropertyMetadata());


        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }


        public object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        /// <summary>
        /// The argument supplied by the trigger is ignored; only CommandParameter is passed on.
        /// With no command bound nothing happens, and a false CanExecute skips the call without any
        /// notice.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            if (Command == null)
            {
                return;
            }

            if (Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }
    }
}
