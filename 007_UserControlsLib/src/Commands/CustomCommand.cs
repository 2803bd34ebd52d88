/*
 * Adapts two delegates to WPF's ICommand: Execute runs the action, CanExecute consults the
 * predicate, and CommandManager decides when that is re-checked.
 */
using System;
using System.Windows.Input;

namespace UserControlsLib.Commands
{
    class CustomCommand : ICommand
    {

        private Action<object> execute;

        private Predicate<object> canExecute;


        public CustomCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Handlers join CommandManager.RequerySuggested, so WPF re-asks CanExecute on its own
        /// input-driven schedule.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }


        public bool CanExecute(object parameter)
        {
            // A null predicate makes the command always enabled.
            return this.canExecute == null || this.canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
