/*
 * Base for bindable menu items. Every display property, the children and the submenu command are
 * virtual defaults that subclasses override. The one command built here routes execution and
 * enablement to the overridable OnExecute and OnCanExecute hooks. Only IsChecked holds mutable
 * state, and it notifies listeners when it changes.
 */
using System.Collections.Generic;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using ViewModel = ViewModel;
    public abstract class AMenuItemViewModel : ViewModel, IMenuItemViewModel
    {
        private readonly IBBCommand _command;
        
        /// <summary>
        /// Three-state check value that starts as false, so the setter raises a notification only
        /// on a change to true or null.
        /// </summary>
        private bool? _isChecked = false;

        public AMenuItemViewModel()
        {
            // Built once, so Command stays the same instance. Subclasses change its behaviour by
            // overriding the two hooks, not by replacing the command.
            this._command = new RelayCommand<object>(this.OnExecute, this.OnCanExecute);
        }

        public virtual IBBCommand Command => this._command;

        public virtual string Text => null;

        public virtual string Icon => null;

        public virtual string ToolTip => null;

        public virtual string InputGesture => null;

        public virtual bool IsVisible => true;

        public virtual bool IsVisibleWhenDisabled => true;

        public virtual bool IsCheckable => false;

        public bool? IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                if (this._isChecked != value)
                {
                    this._isChecked = value;
                    this.RaisePropertyChanged(nameof(IsChecked));
                }
            }
        }

        public virtual IEnumerable<IMenuItemViewModel> Children => null;

        public virtual IBBCommand SubmenuCommand => null;

        protected virtual bool OnCanExecute(object arg)
        {
            return true;
        }
        
        protected virtual void OnExecute(object arg)
        {
        }
    }
}
