/*
 * Implements ICommand over delegates and keeps a weak registry of every instance. RefreshAll uses
 * it to make all live commands raise CanExecuteChanged, either on WPF's
 * CommandManager.RequerySuggested or when called directly. Parameterless delegates are wrapped
 * into parameter-taking ones, while the delegate the caller passed is kept for GetCaller. Execute
 * reports its start and any exception through two static events instead of letting exceptions
 * escape.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using Devart.Common;

namespace Devart.ReviewAssistant
{
    public class DelegateCommand : ICommand
    {
        #region Fields

        private static readonly EventHandler OnGlobalCanExecuteChanged;
        private static readonly List<WeakReference> WeakCommands;
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;
        private readonly MulticastDelegate del;
        private EventHandler canExecuteChanged;

        #endregion

        #region Ctors

        static DelegateCommand()
        {
            WeakCommands = new List<WeakReference>();
            // The handler is kept in a static field because CommandManager.RequerySuggested holds
            // its handlers weakly; a lambda referenced nowhere else could be collected and stop
            // firing.
            OnGlobalCanExecuteChanged = (sender, args) => RefreshAll();
            CommandManager.RequerySuggested += OnGlobalCanExecuteChanged;
        }

        public DelegateCommand(Action<object> execute)
            : this(null, execute, execute)
        {
        }

        public DelegateCommand(Predicate<object> canExecute, Action<object> execute)
            : this(canExecute, execute, execute)
        {
        }

        public DelegateCommand(Action execute)
            : this(null, parameter => execute(), execute)
        {
        }

        public DelegateCommand(Func<bool> canExecute, Action execute)
            : this(parameter => canExecute(), parameter => execute(), execute)
        {
        }

        private DelegateCommand(Predicate<object> canExecute, Action<object> execute, MulticastDelegate del)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            // del holds the delegate the caller supplied rather than the wrapping lambda, so
            // GetCaller names the caller's own method.
            this.del = del;
            this.execute = execute;
            this.canExecute = canExecute;
            // Weak references let commands be collected; RefreshAll later drops their dead
            // entries.
            DelegateCommand.WeakCommands.Add(new WeakReference(this));
        }

        #endregion

        #region Properties

        public static event ParamEventHandler<DelegateCommand, object> CommandExecuting;

        public static event ParamEventHandler<DelegateCommand, Exception> CommandFailed;

        #endregion

        #region Methods

        public static void RefreshAll()
        {
            int i = 0;
            // i advances only past live entries, so removing a dead one never skips the next. For
            // [A, dead, B], A is raised, the dead entry at index 1 is removed, and B, now at index
            // 1, is raised.
            while (i < WeakCommands.Count)
            {
                var command = WeakCommands[i].Target as DelegateCommand;
                if (command != null)
                {
                    command.RaiseCanExecuteChanged();
                    ++i;
                }
                else
                {
                    WeakCommands.RemoveAt(i);
                }
            }
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are stored through WeakEventHandler wrappers. remove asks
            // WeakEventHandler.Unregister for the stored delegate that matches value, so the
            // wrapper rather than the original handler is taken out.
            add { this.canExecuteChanged += WeakEventHandler.MakeWeak(value, e => this.canExecuteChanged -= e); }
            remove { this.canExecuteChanged -= WeakEventHandler.Unregister(this.canExecuteChanged, value); }
        }

        public void Refresh()
        {
            this.RaiseCanExecuteChanged();
        }

        public string GetCaller()
        {
            var target = del.Target;
            // A static method has no target, which yields a leading dot followed by the method
            // name.
            return (target != null ? target.GetType().FullName : String.Empty) + "." + del.Method.Name;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command can always execute.
            return this.canExecute == null || this.canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // Exceptions thrown by CommandExecuting handlers and by the action are caught alike
            // and passed, with the command, to CommandFailed. With no CommandFailed handler they
            // are dropped.
            try
            {
                if (CommandExecuting != null)
                {
                    CommandExecuting(null, ParamEventArgs.From(this, parameter));
                }

                this.execute(parameter);
            }
            catch (Exception ex)
            {
                if (CommandFailed != null)
                {
                    CommandFailed(null, ParamEventArgs.From(this, ex));
                }
            }
        }

        private void RaiseCanExecuteChanged()
        {
            if (this.canExecuteChanged != null)
            {
                this.canExecuteChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
