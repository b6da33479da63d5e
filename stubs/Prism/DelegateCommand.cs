// Stand-in for Prism's DelegateCommand (Prism.Commands), which no registry here serves: an ICommand
// over an action, with Execute() and CanExecute() as AboutPage calls them.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public void Execute() => _executeMethod();

        public bool CanExecute() => true;

        void ICommand.Execute(object parameter) => Execute();

        bool ICommand.CanExecute(object parameter) => CanExecute();
    }
}
