using System.Collections.Generic;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Core.Utilities;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using ViewModel = ViewModel;
    /// <summary>
    /// A menu item whose command, text, icon and children are given when it is made; text, icon
    /// and command can be changed afterwards.
    /// </summary>
    public class MenuItemViewModel : ViewModel, IMenuItemViewModel
    {
        private IBBCommand _command;

        private string _text;

        private string _icon;

        private bool? _isChecked;

        public MenuItemViewModel(IBBCommand command, string text, string icon = null, string toolTip = null, string inputGesture = null,
            bool visible = true, bool isEnabled = true, bool isCheckable = false, bool? isChecked = false,
            IEnumerable<IMenuItemViewModel> children = null, IBBCommand submenuCommand = null)
        {
            this._command = command;
            this._text = text;
            this._icon = icon;
            this.ToolTip = toolTip;
            this.InputGesture = inputGesture;
            this.IsVisible = visible;
            this.IsEnabled = isEnabled;
            this.IsCheckable = isCheckable;
            this._isChecked = isChecked;
            this.Children = children;
            this.SubmenuCommand = submenuCommand;
        }

        public IBBCommand Command
        {
            get
            {
                return this._command;
            }
            protected set
            {
                if (!ReferenceEquals(this._command, value))
                {
                    this._command = value;
                    this.RaisePropertyChanged(nameof(this.Command));
                }
            }
        }

        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                if (this._text != value)
                {
                    this._text = value;
                    this.RaisePropertyChanged(nameof(this.Text));
                }
            }
        }

        public string Icon
        {
            get
            {
                return this._icon;
            }
            set
            {
                if (this._icon != value)
                {
                    this._icon = value;
                    this.RaisePropertyChanged(nameof(this.Icon));
                }
            }
        }

        public string ToolTip { get; }

        public string InputGesture { get; }

        public bool IsVisible { get; }

        public bool IsEnabled { get; }

        public bool IsVisibleWhenDisabled => true;

        public bool IsCheckable { get; }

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
                    this.RaisePropertyChanged(nameof(this.IsChecked));
                }
            }
        }

        public IEnumerable<IMenuItemViewModel> Children { get; }

        public IBBCommand SubmenuCommand { get; }
    }
}
