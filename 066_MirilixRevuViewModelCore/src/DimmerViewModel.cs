using System;
using System.Collections.Generic;
using System.Windows.Input;

using Mirilix.Core.Utilities.Eventing;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core
{
    /// <summary>
    /// DimmerSettings ViewModel.
    /// </summary>
    public class DimmerViewModel : ViewModel
    {
        /// <summary>
        /// The dim percent lives in the shared settings object, not in this view model, so changes
        /// persist there.
        /// </summary>
        private readonly IDimmerSettings _dimmerSettings;
        private Action _refreshAction;
        private bool _enabled;

        /// <summary>
        /// Creates an instance of the DimmerViewModel class.
        /// </summary>
        /// <param name="dimmerSettings">The dimmerSettings that represents the data associated with this ViewModel.</param>
        /// <param name="refreshAction">The action to be performed when Enabled or DimPercent values have changed.</param>
        public DimmerViewModel(IDimmerSettings dimmerSettings, Action refreshAction)
        {
            _dimmerSettings = dimmerSettings;
            _refreshAction = refreshAction;

            MenuItemPressedCommand = new RelayCommand<object>(MenuItemPressedCommandExecute);
        }

        /// <summary>
        /// Normalized value (based on the user setting) to plug into a RightSideContextMenu dimming context menu.
        /// </summary>
        public int SelectedMenuItemIndex => DimPercent / 10;

        /// <summary>
        /// Command for pressing one of the dynamically created dimming menu items in a RightSideContextMenu.
        /// </summary>
        public ICommand MenuItemPressedCommand { get; private set; }

        /// <summary>
        /// Takes the text from the created menu items in DimmingMenuItemTexts and converts them back into actual ints.
        /// For example, the menu item text "10%" would be converted into the int 10.
        /// </summary>
        /// <param name="menuItemText">The menu item text from a created context menu.</param>
        /// <returns>The int version of the passed in string.</returns>
        private int ConvertMenuItemTextToPercent(string menuItemText)
        {
            // Expects text ending in "%", such as "30%". A null, empty or non-numeric value throws
            // an exception.
            menuItemText = menuItemText.Remove(menuItemText.Length - 1); //remove % sign
            return int.Parse(menuItemText);
        }

        /// <summary>
        /// Executed when the MenuItemPressedCommand is fired.
        /// </summary>
        /// <param name="pObject">The object passed in via the CommandParameter that represents the pressed menu item.</param>
        private void MenuItemPressedCommandExecute(object pObject)
        {
            var commandParameterObject = pObject as string;

            // The percent is set before Enabled, so the refresh caused by enabling already sees
            // the new value.
            DimPercent = ConvertMenuItemTextToPercent(commandParameterObject);

            //setting Enabled to true will cause a refreshAction to fire with the DimPercent already set
            Enabled = true;
        }

        /// <summary>
        /// Whether or not Dimming is on. Setting Enabled will execute the passed in refreshAction.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if(_enabled != value)
                {
                    _enabled = value;
                    // The refresh runs before the change notice, so listeners see the refreshed
                    // state.
                    _refreshAction();
                    RaisePropertyChanged(nameof(Enabled));
                }
            }
        }

        /// <summary>
        /// How much the dimming will dim the App's background. Setting DimPercent will execute the passed in refreshAction.
        /// </summary>
        public int DimPercent
        {
            get
            {
                return _dimmerSettings.PageDimPercent;
            }

            private set
            {
                if(_dimmerSettings.PageDimPercent != value)
                {
                    _dimmerSettings.PageDimPercent = value;
                    _refreshAction();
                    RaisePropertyChanged(nameof(DimPercent));
                }
            }
        }

        /// <summary>
        /// Contains the different texts for every 10% from 0 to 100 for building context menus.
        /// </summary>
        private static List<string> _menuItemTexts;
        /// <summary>
        /// Built lazily on first access: eleven entries from "0%" to "100%". The list is shared and
        /// can be changed, so callers should not modify it.
        /// </summary>
        public static List<string> MenuItemTexts
        {
            get
            {
                if(_menuItemTexts == null)
                {
                    _menuItemTexts = new List<string>();
                    for(int i = 0; i <= 100; i += 10)
                    {
                        _menuItemTexts.Add(i.ToString() + @"%");
                    }
                }

                return _menuItemTexts;
            }
        }
    }
}
