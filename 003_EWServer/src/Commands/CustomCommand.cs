using System;
using System.Windows.Input;

namespace EW_Server.Commands
{
    /// <summary>
    /// Custom Command class
    /// </summary>
    public class CustomCommand : ICommand
    {
        #region Fields

        /// <summary>
        /// delegate for the Command
        /// </summary>
        private Action<object> execute;

        /// <summary>
        /// delegate for the CanExecute checker
        /// </summary>
        private Predicate<object> canExecute;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="execute"></param>
        /// <param name="canExecute"></param>
        public CustomCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // canExecute may be null, which means the command is always executable. execute is not
            // checked, so a null delegate fails only when Execute runs.
            this.execute = execute;
            this.canExecute = canExecute;
        }

        #endregion

        #region ICommand Implementation

        /// <summary>
        /// Can Execute Changed event handler
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers are forwarded to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute after input or focus changes or InvalidateRequerySuggested. This class
            // never raises the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Can Execute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            execute(parameter);
        }

        #endregion
    }
}
