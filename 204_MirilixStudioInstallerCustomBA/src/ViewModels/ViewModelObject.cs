/*
 * Base class for view models that supplies INotifyPropertyChanged, a per-name flag that is true
 * from registration until the first change notification for that name, and two ICommand types.
 * RaisePropertyChangedEvent both notifies listeners and clears the flag for that name, so the flag
 * map and the event are coupled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    public abstract class ViewModelObject : INotifyPropertyChanged
    {
        private readonly IDictionary<String, Boolean> propertyInitializedMap;

        protected ViewModelObject()
        {
            this.propertyInitializedMap = new Dictionary<String, Boolean>();
        }

        /// <summary>
        /// Adds a true flag only for a new name, and a name already present keeps its value, e.g.
        /// Register("A"), Raise("A"), Register("A") leaves A false.
        /// </summary>
        protected void RegisterPropertyInitialized(String propertyName)
        {
            if (!this.propertyInitializedMap.ContainsKey(propertyName))
            {
                this.propertyInitializedMap[propertyName] = true;
            }
        }

        protected Boolean IsPropertyInitialized(String propertyName)
        {
            // Unregistered names report false, as do names whose change has already been raised.
            return this.propertyInitializedMap.ContainsKey(propertyName) && this.propertyInitializedMap[propertyName];
        }

        /// <summary>
        /// The empty default handler means the invocation below needs no null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (obj, e) => { };

        protected void RaisePropertyChangedEvent(String propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            // Only registered names are touched; raising an unregistered name leaves the map
            // unchanged.
            if (this.propertyInitializedMap.ContainsKey(propertyName))
            {
                this.propertyInitializedMap[propertyName] = false;
            }
        }

        public abstract class BaseCommand : ICommand
        {
            public abstract Boolean CanExecute(Object parameter);

            public abstract void Execute(Object parameter);

            internal void RaiseCanExecuteChanged()
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }

            public event EventHandler CanExecuteChanged = (obj, e) => { };
        }

        public class Command : ICommand
        {
            private readonly Action<Object> execute;
            private readonly Func<Object, Boolean> canExecute;

            /// <summary>
            /// Adapts parameterless delegates by ignoring the command parameter.
            /// </summary>
            public Command(Action execute, Func<Boolean> canExecute)
            {
                this.execute = x => execute();
                this.canExecute = x => canExecute();
            }

            public Command(Action<Object> execute, Func<Object, Boolean> canExecute)
            {
                this.execute = execute;
                this.canExecute = canExecute;
            }
            
            public Boolean CanExecute(Object parameter)
            {
                return this.canExecute(parameter);
            }

            public void Execute(Object parameter)
            {
                this.execute(parameter);                    
            }

            /// <summary>
            /// Call this when the inputs to canExecute change, so bound controls re-query
            /// CanExecute.
            /// </summary>
            public void RaiseCanExecuteChanged()
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }

            public event EventHandler CanExecuteChanged = (obj, e) => { };
        }
    }
}
