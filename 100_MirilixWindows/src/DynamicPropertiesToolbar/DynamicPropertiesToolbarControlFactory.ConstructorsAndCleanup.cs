/*
 * Builds and tears down toolbar controls from a set of application services handed in at
 * construction, which the rest of the class uses. CleanUpControl is the teardown path: it walks a
 * control and, for each font picker, popup button or combo box it finds, detaches the handlers
 * that keep the control tied to the factory. Stack panels are walked recursively, so nested
 * children are cleaned too.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.Model.Core;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
using Mirilix.Windows.Support;
using Mirilix.Windows.User;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    /// <summary>
    /// Factory for building dynamic controls. 
    /// </summary>
    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        private readonly FeatureManager _featureManager;
        private readonly IRefreshView _viewRefresher;
        private readonly IEditTextManager _editTextManager;
        private readonly IActiveDataOLD _activeData;
        private readonly IRevuContextModel _revuContext;
        private readonly Mirilix.Windows.View.Input.InputManager _inputManager;
        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;
        private readonly System.Windows.Forms.IWin32Window _parentWindow;
        private readonly ADockTabs _dockTabs;
        private readonly Action<DialogDocumentPropertiesViewModel.DialogDocumentPropertiesTab> _showDocProperties;
        private readonly DefaultsManager _defaultsManager;
        /// <summary>
        /// Each read of these two properties calls UtilitiesFactory.Worker again, so the services
        /// are looked up on every use rather than cached.
        /// </summary>
        private IAnalytics _analytics => UtilitiesFactory.Worker.GetAnalytics();
        private IEntitlementService _entitlementService => UtilitiesFactory.Worker.GetEntitlementService();

        /// <summary>
        /// The single Revu object fills the view refresher, active data and message manager slots
        /// itself, alongside services taken from its members.
        /// </summary>
        public DynamicPropertiesToolbarControlFactory(Revu pRevu)
            : this(pRevu.FeatureManager, pRevu, pRevu.EditTextManager, pRevu, pRevu.RevuContextModel, pRevu, pRevu.DMSManager, pRevu.DockTabs, pRevu.DefaultsManager, pRevu.ShowDocumentProperties, pRevu.ParentWindow)
        {
        }

        public DynamicPropertiesToolbarControlFactory(FeatureManager featureManager, IRefreshView viewRefresher, IEditTextManager editTextManager, IActiveDataOLD activeData, IRevuContextModel revuContext, IShowMessage messageManager, IWinDMSManager dmsManager, ADockTabs pDockTabs, DefaultsManager pDefaultsManager, Action<DialogDocumentPropertiesViewModel.DialogDocumentPropertiesTab> pShowDocProperties, System.Windows.Forms.IWin32Window pParentWindow)
        {
            _dmsManager = dmsManager;
           _featureManager = featureManager;
            // The input manager is read from the feature manager once, here, so a null feature
            // manager fails at construction with a NullReferenceException.
            _inputManager = _featureManager.InputManager;

           _viewRefresher = viewRefresher;
           _editTextManager = editTextManager;
           _activeData = activeData;
           _revuContext = revuContext;
            _messageManager = messageManager;
           _defaultsManager = pDefaultsManager;
            _dockTabs = pDockTabs;
            _showDocProperties = pShowDocProperties;
            _parentWindow = pParentWindow;
        }

        #region Clean Up Control


        public void CleanUpControl(object control)
        {
            // The first matching case wins. A control matching several patterns gets only the
            // earlier cleanup, and any other type, or null, is left alone.
            switch (control)
            {
                case FontPickerControl fp:
                    DisposeFontPicker(fp);
                    break; 
                case StackPanel s:
                    // Recursion goes depth first, so a panel inside a panel is cleaned before the
                    // outer panel's next child.
                    foreach (var item in s.Children)
                    {
                        CleanUpControl(item);
                    }
                    break;
                case PopupButton btn:
                    DisposePopupButton(btn);
                    break;
                case ComboBox cb:
                    DisposeComboBox(cb);
                    break;             
            }
        }



        private void DisposeFontPicker(FontPickerControl fp)
        {
            fp.SelectedItemChanged -= RichTextControlValueChanged;
        }

        /// <summary>
        /// Cleanup runs only when the popup content is a FontStyleComplexControl, and
        /// DropDownClosed is also unhooked only in that case.
        /// </summary>
        private void DisposePopupButton(PopupButton btn)
        {
            var pc = btn.PopupContent;
            if (pc is FontStyleComplexControl)
            {
                var ctrl = pc as FontStyleComplexControl;
                // RemoveValueChanged must receive the same target and handler used when the
                // value-changed listener was added. Otherwise the listener stays attached and
                // keeps both control and factory reachable.
                DependencyPropertyDescriptor.FromProperty(FontStyleComplexControl.FontVerticalAlignmentProperty, typeof(FontStyleComplexControl)).RemoveValueChanged(ctrl, RichTextControlValueChanged);
                DependencyPropertyDescriptor.FromProperty(FontStyleComplexControl.FontHorizontalAlignmentProperty, typeof(FontStyleComplexControl)).RemoveValueChanged(ctrl, RichTextControlValueChanged);
                DependencyPropertyDescriptor.FromProperty(FontStyleComplexControl.LineSpacingProperty, typeof(FontStyleComplexControl)).RemoveValueChanged(ctrl, RichTextControlValueChanged);
                // This is detached with the property listeners, so a closed popup can no longer
                // call back into the factory after cleanup.
                btn.DropDownClosed -= BtnOnDropDownClosed;
            }
        }
        #endregion
    }
}
