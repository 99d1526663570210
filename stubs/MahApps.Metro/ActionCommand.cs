// Stand-in for Microsoft.Xaml.Behaviors.Core.ActionCommand (Microsoft.Xaml.Behaviors.Wpf, brought in
// by MahApps.Metro, not served here): a command that runs an action.
using System;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors.Core
{
    public sealed class ActionCommand : ICommand
    {
        private readonly Action _action;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _action();
    }
}
