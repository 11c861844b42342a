/*
 * Builds the WPF controls for legend, tool chest, default, multi-select, auto-size and
 * project-dashboard entries of the dynamic properties toolbar, one private builder per component
 * descriptor type. Most builders follow the same path: create a host button or popup, create the
 * inner control, bind its dependency properties to the string paths the component exposes on its
 * SourceObject, route editability through BuildIsEnabledMultiBinding, then tag the result with an
 * automation ID and return it. Several builders also read shared factory state such as
 * _entitlementService, _activeData and _defaultsManager. Some of that state is read at build time
 * and some only when a command fires.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using DradeZa.Annotations;
using DradeZa.Legend;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
using Mirilix.Windows.Dialogs.Markup;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.WPF.Behaviors;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        /// <summary>
        /// Builds the Columns popup for a legend stamp: font size, style flags, title visibility
        /// and the selected description column follow the component's SourceObject, and an edit
        /// command opens the column dialog for the current legend.
        /// </summary>
        private PopupButton BuildLegendColumnControl(LegendColumnStyleDynamicPropertiesToolbarComponent component)
        {
            PopupButton buttonWithPopup = new PopupButton
            {
                Header = Mirilix.Core.Localization.CoreLoc.Translated.StrColumns
            };

            // The entitlement is read once here, so a change in feature access only shows up when
            // the toolbar is built again.
            LegendColumnsControl control = new LegendColumnsControl
            {
                IsColumnEntitled = _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"),
            };

            // Each binding uses the component's path string against its SourceObject, so the
            // control reflects whatever object the component currently wraps rather than a copy of
            // its values.
            control.SetBinding(LegendColumnsControl.ColumnFontSizeProperty, new Binding(component.FontSizePath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendColumnsControl.BoldProperty, new Binding(component.IsBoldPath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendColumnsControl.ItalicProperty, new Binding(component.IsItalicPath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendColumnsControl.UnderlineProperty, new Binding(component.IsUnderlinePath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendColumnsControl.StrikeThroughProperty, new Binding(component.IsStrikeThroughPath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendColumnsControl.ShowTitleProperty, new Binding(component.ShowTitlePath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendColumnsControl.SelectedDescriptionProperty, new Binding(component.DescriptionDisplayPath)
            {
                Source = component.SourceObject
            });

            // IsEditable comes from the shared helper fed with CanEditPath, so editability follows
            // the same rule as the other toolbar entries.
            control.SetBinding(LegendColumnsControl.IsEditableProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));

            // The description choices are taken from the active document when the popup is built;
            // this is a plain assignment, not a binding, so it does not follow a later document
            // switch.
            control.DescriptionItemDataSource = new LegendDisplayColumnDataSource(_activeData.ActiveDocumentContext.Document).Items;
            control.EditColumnsCommand = new RelayCommand<object>(x =>
                {
                    // Resolved when the command runs, not at build time: it prefers the active
                    // annotation and falls back to the temporary one, and the as-cast yields null
                    // for any annotation that is not a stamp, so the command then does nothing.
                    var currentAnnotation = (_activeData.ActiveDocumentContext.ActiveAnnotation ?? _activeData.TempAnnotation) as AnnotationBRXStamp;
                    if (currentAnnotation == null) return;
                    var currentLegend = MarkupLegend.GetAsMarkupLegend(currentAnnotation);
                    // ToList hands the dialog its own list of the linked legends, so the dialog
                    // does not iterate the legend's collection directly; the dock tab lookup is
                    // cast with as, so a tab of another type arrives as null.
                    var dialog = new DialogEditLegendColumns(_dockTabs["Markups"] as DockTabMarkup, currentLegend.LinkedLegends.ToList());
                    dialog.ShowDialog(_parentWindow);
                }, null);
            // Same attached behavior flag as the other popup builders in this file, set on the
            // host button rather than on the inner control.
            buttonWithPopup.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            buttonWithPopup.PopupContent = control;
            buttonWithPopup.SetValue(AutomationProperties.AutomationIdProperty, "legendColumn");

            return buttonWithPopup;
        }

        /// <summary>
        /// Builds the Cell popup for legend cells; besides the usual font and style bindings it
        /// binds alignment and margin, and it is the only legend builder here that wraps edits in
        /// transactions.
        /// </summary>
        private PopupButton BuildLegendCellControl(LegendCellStyleDynamicPropertiesToolbarComponent component)
        {
            PopupButton buttonWithPopup = new PopupButton
            {
                Header = Mirilix.Core.Localization.CoreLoc.Translated.StrCell,
            };

            // The same entitlement key gates the column, cell and title controls and the auto-size
            // toggle.
            LegendCellControl control = new LegendCellControl
            {
                IsCellEntitled = _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"),
            };


            control.SetBinding(LegendCellControl.CellFontSizeProperty, new Binding(component.FontSizePath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendCellControl.FontHorizontalAlignmentProperty, new Binding(component.AlignmentPath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendCellControl.BoldProperty, new Binding(component.IsBoldPath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendCellControl.ItalicProperty, new Binding(component.IsItalicPath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendCellControl.UnderlineProperty, new Binding(component.IsUnderlinePath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(LegendCellControl.StrikeThroughProperty, new Binding(component.IsStrikeThroughPath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(LegendCellControl.CellMarginProperty, new Binding(component.MarginPath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(LegendCellControl.IsEditableProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));

            // Begin and end commands come from the component's transaction manager; the begin
            // command also receives SourceObject, so a maintainer changing the edit flow must keep
            // the two paired or a started transaction is never closed.
            control.BeginEditCommand = BuildStartTransactionCommand(component.TransactionManager, component.SourceObject);
            control.EndEditCommand = BuildEndTransactionCommand(component.TransactionManager);

            buttonWithPopup.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            buttonWithPopup.PopupContent = control;
            buttonWithPopup.SetValue(AutomationProperties.AutomationIdProperty, "legendCell");

            return buttonWithPopup;
        }

        /// <summary>
        /// Builds the Title popup: title text, visibility, title font size and style flags all bind
        /// to the component's SourceObject, with editability from the shared helper and no
        /// transaction wrapping.
        /// </summary>
        private PopupButton BuildLegendTitleControl(LegendTitleDynamicPropertiesToolbarComponent component)
        {
            PopupButton buttonWithPopup = new PopupButton
            {
                Header = Mirilix.Core.Localization.CoreLoc.Translated.StrTitle3
            };

            LegendTitleControl control = new LegendTitleControl
            {
                IsTitleEntitled = _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"),
            };
            control.SetBinding(LegendTitleControl.TitleProperty, new Binding(component.TitlePath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(LegendTitleControl.ShowTitleProperty, new Binding(component.ShowTitlePath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(LegendTitleControl.TitleFontSizeProperty, new Binding(component.TitleFontSizePath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(LegendTitleControl.BoldProperty, new Binding(component.IsBoldPath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(LegendTitleControl.ItalicProperty, new Binding(component.IsItalicPath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(LegendTitleControl.UnderlineProperty, new Binding(component.IsUnderlinePath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(LegendTitleControl.StrikeThroughProperty, new Binding(component.IsStrikeThroughPath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(LegendTitleControl.IsEditableProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));

            buttonWithPopup.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            buttonWithPopup.PopupContent = control;
            buttonWithPopup.SetValue(AutomationProperties.AutomationIdProperty, "legendTitle");

            return buttonWithPopup;
        }


        /// <summary>
        /// Builds a drop-down for the legend table style; the list and the selection come from the
        /// same component.
        /// </summary>
        private ComboBox BuildLegendTableTypePickerControl(LegendTableStyleDynamicPropertiesToolbarComponent component)
        {
            var comboBox = new ComboBox
            {
                ItemsSource = component.DataSource,
                ToolTip = component.ToolTipText
            };

            // TwoWay lets a pick in the combo box write back to SourceObject; the converter
            // receives the same DataSource the combo lists, typed for LegendTableStyle values.
            comboBox.SetBinding(ComboBox.SelectedItemProperty, new Binding(component.BindingPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay,
                Converter = new DropDownItemConverter<LegendTableStyle>(component.DataSource)
            });

            // Here the editability binding targets IsEnabled directly, since a plain ComboBox has
            // no IsEditable property like the custom legend controls.
            comboBox.SetBinding(ComboBox.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            
            comboBox.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            comboBox.SetValue(AutomationProperties.AutomationIdProperty, "legendTableTypePicker");

            return comboBox;
        }

        /// <summary>
        /// Builds a one-item menu whose drop-down lists every tool set from a new
        /// AddToToolchestDataSource; picking one runs the add-to-tool-chest command with that tool
        /// set as its parameter.
        /// </summary>
        private Menu BuildAddToToolChestControl(AddToToolChestDynamicPropertiesToolbarComponent component)
        {
            // The style lookup uses the indexer with an as-cast, so a missing resource leaves
            // Style null instead of throwing.
            var menu = new Menu
            {
                Style = Application.Current.Resources["BBButtonMenuStyle"] as Style,
                Margin = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Center
            };

            var image = new VectorFillBorder
            {
                VectorFill = Application.Current.Resources["AddToToolChestImage"] as DrawingBrush,
                Width = 20,
                Height = 20
            };

            var menuItem = new MenuItem
            {
                Header = image,
                ToolTip = Mirilix.Core.Localization.CoreLoc.Translated.StrFeatureAddToToolChest,
                Height = 25
            };

            AddToToolchestDataSource dataSource = new AddToToolchestDataSource();

            // Each entry gets its own command instance from CreateAddToToolChestCommand, and the
            // tool set itself is both the shown header and the CommandParameter.
            foreach (IToolSetModel item in dataSource.Items)
            {
                var subMenu = new MenuItem
                {
                    Header = item,
                    Command = CreateAddToToolChestCommand(),
                    CommandParameter = item
                };

                menuItem.Items.Add(subMenu);
            }

            menu.Items.Add(menuItem);

            // Evaluated once at build time from the current selection count; it is not a binding,
            // so with zero selected annotations the menu stays disabled until the control is
            // rebuilt.
            menu.IsEnabled = _revuContext.ActiveDocumentContextModel.ActiveAnnotations.Count > 0;

            menu.SetValue(AutomationProperties.AutomationIdProperty, "addToToolChest");

            return menu;
        }

        /// <summary>
        /// Builds the star button that stores the current markup as the default for its type
        /// through _defaultsManager.
        /// </summary>
        private BBImageButton BuildSetAsDefaultControl(SetAsDefaultDynamicPropertiesToolbarComponent setAsDefault)
        {
            var button = new BBImageButton
            {
                Image = Application.Current.Resources["StarImage"] as DrawingBrush,
                ToolTip = setAsDefault.ToolTipText,
                Background = Brushes.Transparent,
                Command = new RelayCommand<object>(x =>
                               {
                                   // The active annotation wins over the temporary one; if both
                                   // are null the single-markup default step is skipped.
                                   var markup = _activeData.ActiveDocumentContext.ActiveAnnotation ?? _activeData.TempAnnotation;
                                   if (markup != null)
                                       _defaultsManager.SetDefaultAnnotation(markup, false);

                                   var markups = _activeData.ActiveDocumentContext.ActiveAnnotations;
                                   // When nothing is actively selected, the temporary annotation
                                   // list is used instead for the Cloud9 check below.
                                   if (markups == null || markups.Count == 0) markups = _activeData.TempAnnotations;
                                   // When the list passes the Cloud9 check, the entry at index 1
                                   // is also saved as a default.
                                   if (EditCloud9.IsCloud9Markup(markups, _inputManager)) _defaultsManager.SetDefaultAnnotation(markups[1], false);
                               },
                                           x =>
                               {
                                   // The button is enabled only while the source's DynamicDefault
                                   // flag is false; WPF re-queries this predicate, so the state
                                   // can change without rebuilding the button.
                                   return !setAsDefault.CanEditSource.DynamicDefault;
                               }),
            };
            button.SetValue(AutomationProperties.AutomationIdProperty, "setAsDefaultControl");
            return button;
        }

        /// <summary>
        /// Builds the multi-select summary popup: subject, label, layer choice and per-type and
        /// total counts for the selected annotations, all read through paths on the component.
        /// </summary>
        private ImagePopupButton BuildMultiSelectInfoControl(MultiSelectInfoDynamicPropertiesToolbarComponent component)
        {
            var imageWithPopup = new ImagePopupButton
            {
                Image = Application.Current.FindResource("MultiSelectAnnotationImage") as DrawingBrush,
                ToolTip = component.ToolTipText

            };

            var control = new MultiSelectInfoControl();

            control.SetBinding(MultiSelectInfoControl.SubjectProperty, new Binding(component.SubjectPath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(MultiSelectInfoControl.LabelProperty, new Binding(component.LabelPath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(MultiSelectInfoControl.ShowLabelProperty, new Binding(component.HasLabelPath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(MultiSelectInfoControl.IsEditableProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));

            // Unlike the other bindings, the layer list resolves its path against
            // LayersDataSource, not SourceObject, so the list and the chosen layer can live on
            // different objects.
            control.SetBinding(MultiSelectInfoControl.LayersItemsSourceProperty, new Binding(component.LayersDataSourcePath)
            {
                Source = component.LayersDataSource
            });

            // TwoWay so choosing a layer in the popup writes back to the source.
            control.SetBinding(MultiSelectInfoControl.SelectedLayerProperty, new Binding(component.LayerPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay
            });

            // The add-layer command is assigned once, not bound, so replacing CreateLayerCommand
            // on the component later has no effect on this control.
            control.AddLayerCommand = component.CreateLayerCommand;

            control.SetBinding(MultiSelectInfoControl.TypeCountsProperty, new Binding(component.TypeCountPath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(MultiSelectInfoControl.TotalCountProperty, new Binding(component.TotalCountPath)
            {
                Source = component.SourceObject
            });

            imageWithPopup.PopupContent = control;
            imageWithPopup.SetValue(AutomationProperties.AutomationIdProperty, "multiSelectInfo");
            return imageWithPopup;
        }

        /// <summary>
        /// Builds the auto-size text toggle; its checked state mirrors the component's bound value.
        /// </summary>
        private BBImageToggleButton BuildAutoSizeControl(AutoSizeTextDynamicPropertiesToolbarComponent component)
        {
            var toggleButton = new BBImageToggleButton
            {
                Background = Brushes.Transparent
            };

            // FindResource on an element not yet in a visual tree falls back to application
            // resources and throws if the key is missing, unlike the as-cast lookups elsewhere in
            // this file.
            toggleButton.Image = toggleButton.FindResource("AutoSizeTextImage") as DrawingBrush;
            toggleButton.VerticalAlignment = VerticalAlignment.Center;

            // No Mode is set, so the binding uses the toggle's default for IsChecked.
            toggleButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding(component.BindingPath)
            {
                Source = component.SourceObject,
            });

            // Uses a separate helper that also takes the entitlement flag, so the toggle's enabled
            // state combines edit rights with feature access.
            toggleButton.SetBinding(UIElement.IsEnabledProperty, BuildAutoSizeIsEnabledMultiBinding(component.CanEditPath, component.SourceObject,
                _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));

            toggleButton.ToolTip = component.ToolTipText;
            toggleButton.SetValue(AutomationProperties.AutomationIdProperty, "autoSize");

            return toggleButton;
        }

        /// <summary>
        /// Builds the project dashboard popup; its settings and share-link commands are bound by
        /// path on SourceObject, so the buttons pick up whatever commands the source exposes at the
        /// time.
        /// </summary>
        private ImagePopupButton BuildStudioProjectInfoControl(StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent component)
        {
            var imageWithPopup = new ImagePopupButton
            {
                Image = Application.Current.FindResource("StudioProjectImage") as DrawingBrush,
                ToolTip = component.ToolTipText
            };

            var control = new ProjectDashboardFlyoutControl();
            control.SetBinding(ProjectDashboardFlyoutControl.ProjectSettingsCommandProperty, new Binding(component.ProjectSettingsCommandPath)
            {
                Source = component.SourceObject
            });

            control.SetBinding(ProjectDashboardFlyoutControl.ShareLinkCommandProperty, new Binding(component.ShareLinkCommandPath)
            {
                Source = component.SourceObject
            });

            imageWithPopup.PopupContent = control;
            imageWithPopup.SetValue(AutomationProperties.AutomationIdProperty, "studioProjectInfo");
            return imageWithPopup;
        }
    }
}
