// Stand-in for Prism's DelegateCommand (Microsoft.Practices.Prism.Commands), which no registry
// here serves: just the two commands the view models create. Commands without a can-execute
// function are always enabled.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod)
            : base(parameter => executeMethod())
        {
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");
            this.executeMethod = executeMethod;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>A parameter of another type (or none) reaches the action as default(T).</summary>
        public void Execute(object parameter)
        {
            executeMethod(parameter is T ? (T)parameter : default(T));
        }
    }
}
