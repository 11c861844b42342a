/*
 * Builds the WPF controls that the dynamic properties toolbar shows for font style, line endings,
 * check boxes, font family, font size and a web tab, each from a component object that supplies a
 * source object, binding paths and flags. Each builder creates a control, binds its dependency
 * properties to the named paths on the component's source object, routes its enabled state through
 * BuildIsEnabledMultiBinding or the auto-size variant, and sets a tooltip and a fixed automation
 * ID. For rich text components, the font style, font picker and font size builders also attach
 * RichTextControlValueChanged so value changes reach the handler. DisposeComboBox later detaches
 * those handlers from a font size combo box. Several builders also consult the entitlement service
 * for the "Collaboration.MarkupProperties" feature.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
using Mirilix.Windows.Support;
using Mirilix.Windows.UI.WPF.Behaviors;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.UI.WPF.Converters;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        /// <summary>
        /// Builds a popup button whose content is a FontStyleComplexControl. Every style property
        /// is bound two-way to a path on component.SourceObject, so edits in the popup write
        /// straight back to the source object, and source changes update the popup.
        /// </summary>
        private PopupButton BuildComplexFontStyleControl(
            ComplexFontStyleDynamicPropertiesToolbarComponent component)
        {
            var result = new PopupButton();
            // Turns on ComboBoxPreviewCloseBehavior for the popup button, as the font size combo
            // box does.
            result.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            result.Header = Mirilix.Core.Localization.CoreLoc.Translated.StrStyle;

            var popUpContent = new FontStyleComplexControl();

            popUpContent.SetBinding(FontStyleComplexControl.BoldProperty,
                new Binding(component.IsBoldPath) { Source = component.SourceObject, Mode = BindingMode.TwoWay });
            popUpContent.SetBinding(FontStyleComplexControl.ItalicProperty,
                new Binding(component.IsItalicPath) { Source = component.SourceObject, Mode = BindingMode.TwoWay });
            popUpContent.SetBinding(FontStyleComplexControl.UnderlineProperty,
                new Binding(component.IsUnderlinedPath) { Source = component.SourceObject, Mode = BindingMode.TwoWay });
            popUpContent.SetBinding(FontStyleComplexControl.StrikeThroughProperty,
                new Binding(component.IsStrikeThroughPath) { Source = component.SourceObject, Mode = BindingMode.TwoWay });

            // The vertical alignment binding is only made when the component allows it, and the
            // same flag is copied onto the control below. With the flag off,
            // FontVerticalAlignmentProperty stays unbound.
            if (component.EnableVerticalAlignment)
            {
                popUpContent.SetBinding(FontStyleComplexControl.FontVerticalAlignmentProperty,
                    new Binding(component.SelectedVerticalAlignmentPath)
                    {
                        Source = component.SourceObject,
                        Mode = BindingMode.TwoWay
                    });
            }

            popUpContent.SetBinding(FontStyleComplexControl.FontHorizontalAlignmentProperty,
                new Binding(component.SelectedHorizontalAlignmentPath)
                {
                    Source = component.SourceObject,
                    Mode = BindingMode.TwoWay
                });

            popUpContent.SetBinding(FontStyleComplexControl.FontMarginProperty,
                new Binding(component.MarginPath)
                {
                    Source = component.SourceObject, Mode = BindingMode.TwoWay
                });

            popUpContent.SetBinding(FontStyleComplexControl.LineSpacingProperty, new Binding(component.LineSpacingPath)
            {
                Source = component.SourceObject, Mode = BindingMode.TwoWay
            });

            popUpContent.SetBinding(FontStyleComplexControl.SubscriptProperty, new Binding(component.IsSubScriptPath)
            {
                Source = component.SourceObject, Mode = BindingMode.TwoWay
            });

            popUpContent.SetBinding(FontStyleComplexControl.SuperscriptProperty,
                new Binding(component.IsSuperScriptPath)
                {
                    Source = component.SourceObject, Mode = BindingMode.TwoWay
                });

            // Unlike the line-ending and check box builders, which pass true, this passes the
            // entitlement result for "Collaboration.MarkupProperties" as the third argument of
            // BuildIsEnabledMultiBinding.
            popUpContent.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject,
                    _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));

            popUpContent.EnableVerticalAlignment = component.EnableVerticalAlignment;
            popUpContent.EnableLineSpacingAndMargin = component.EnableLineSpacingAndMargins;

            // The popup's begin and end edit commands open and close a transaction on the
            // component's TransactionManager. This lets the changes made while the popup is in use
            // be grouped through that manager.
            popUpContent.BeginEditCommand = BuildStartTransactionCommand(component.TransactionManager, component.TransactionSource);
            popUpContent.EndEditCommand = BuildEndTransactionCommand(component.TransactionManager);

            result.PopupContent = popUpContent;
            result.ToolTip = component.ToolTipText;

            // For rich text, three properties are watched through DependencyPropertyDescriptor:
            // vertical alignment, horizontal alignment and line spacing. The handler stays
            // attached to popUpContent until RemoveValueChanged is called for the same property
            // and handler.
            if (component.IsRichText)
            {
                var fontVerticalAlignmentDescriptor =
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(FontStyleComplexControl.FontVerticalAlignmentProperty, typeof(FontStyleComplexControl));

                fontVerticalAlignmentDescriptor.AddValueChanged(popUpContent, RichTextControlValueChanged);

                var fontHorizontalAlignmentDescriptor =
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(FontStyleComplexControl.FontHorizontalAlignmentProperty, typeof(FontStyleComplexControl));

                fontHorizontalAlignmentDescriptor.AddValueChanged(popUpContent, RichTextControlValueChanged);

                var lineSpacingDescriptor =
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(FontStyleComplexControl.LineSpacingProperty, typeof(FontStyleComplexControl));

                lineSpacingDescriptor.AddValueChanged(popUpContent, RichTextControlValueChanged);
            }
            result.SetValue(AutomationProperties.AutomationIdProperty, "complexFontStyle");
            // When the popup closes, BtnOnDropDownClosed returns focus to the active text editor.
            result.DropDownClosed += BtnOnDropDownClosed;
            return result;
        }

        private void BtnOnDropDownClosed(object sender, EventArgs e)
        {
            // The null-conditional call means nothing happens when no editor is active.
            _editTextManager.ActiveEditor?.FocusJump();
        }


        /// <summary>
        /// Builds the line-end scale control. Its items come directly from component.ItemsSource,
        /// and the selected item is bound to component.BindingPath.
        /// </summary>
        private LineEndingScaleControl BuildLineEndScaleControl(
            LineEndingScaleDynamicPropertiesToolbarComponent component)
        {
            var result = new LineEndingScaleControl()
            {
                DataSource = component.ItemsSource
            };

            // No Mode is given, so the binding uses the default mode registered for
            // LineEndingScaleControl.SelectedItemProperty.
            result.SetBinding(LineEndingScaleControl.SelectedItemProperty,
                new Binding(component.BindingPath) { Source = component.SourceObject });

            // Visibility follows the ending type at EndingTypePath. EqualityConverter compares it
            // with LineEndEnum.Closed and yields either Collapsed or Visible, so the scale control
            // hides or shows as the ending type changes.
            result.SetBinding(UIElement.VisibilityProperty,
                new Binding(component.EndingTypePath)
                {
                    Source = component.SourceObject,
                    Converter =
                        new EqualityConverter(Visibility.Collapsed, Visibility.Visible),
                    ConverterParameter = Types.Core.Enums.LineEndEnum.Closed
                });

            result.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));

            result.ToolTip = component.ToolTipText;
            result.SetValue(AutomationProperties.AutomationIdProperty, "lineEndScale");

            return result;
        }

        /// <summary>
        /// Builds the line-ending style picker. Its choice list comes from
        /// LineEndingDataSource.Create, and that list depends on the entitlement and on the
        /// concrete type of the source object.
        /// </summary>
        private LineEndingStylePicker BuildLineEndingControl(
            LineEndingStyleDynamicPropertiesToolbarComponent component)
        {
            // Feature flag
            var addRomanArrow = true;
            var addFilledArrow = true;

            // When the entitlement is off, both optional arrow kinds start disabled, and only the
            // view model's own flags can turn them back on. For example, with a
            // StartLineEndingViewModel whose AddClosedArrow is true, addRomanArrow stays false and
            // addFilledArrow becomes true. Any other source type keeps both false.
            if(!_entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"))
            {
                addRomanArrow = false;
                addFilledArrow = false;

                if (component.SourceObject is StartLineEndingViewModel startLineEndingViewModel)
                {
                    // For a start ending only the filled arrow can be restored from
                    // AddClosedArrow; the roman arrow stays false.
                    addFilledArrow = startLineEndingViewModel.AddClosedArrow;
                }
                else if (component.SourceObject is EndLineEndingViewModel endLineEndingViewModel)
                {
                    // For an end ending, AddOpenArrow controls the roman arrow and AddClosedArrow
                    // the filled arrow.
                    addRomanArrow = endLineEndingViewModel.AddOpenArrow;
                    addFilledArrow = endLineEndingViewModel.AddClosedArrow;
                }
            }

            // The data source is created first because the LineEndingConverter below is built from
            // result.DataSource. Setting the binding before DataSource would hand the converter a
            // null source.
            var result = new LineEndingStylePicker
            {
                DataSource = LineEndingDataSource.Create(component.IsStart, addRomanArrow, addFilledArrow)
            };

            result.SetBinding(LineEndingStylePicker.SelectedItemProperty,
                new Binding(component.BindingPath)
                {
                    Source = component.SourceObject,
                    Converter = new LineEndingConverter(result.DataSource)
                });

            result.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));

            result.ToolTip = component.ToolTipText;
            result.SetValue(AutomationProperties.AutomationIdProperty, "lineEnding");

            return result;
        }


        /// <summary>
        /// Builds a check box whose checked state is bound two-way to BindingPath and whose label
        /// is the component's display text.
        /// </summary>
        private CheckBox BuildCheckboxControl(
            CheckBoxDynamicPropertiesToolbarComponent component)
        {
            var result = new CheckBox();

            result.SetBinding(ToggleButton.IsCheckedProperty,
                new Binding(component.BindingPath)
                {
                    Source = component.SourceObject,
                    Mode = BindingMode.TwoWay
                });

            result.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));

            result.Content = component.DisplayText;
            result.ToolTip = component.ToolTipText;
            result.SetValue(AutomationProperties.AutomationIdProperty, "checkbox");

            return result;
        }

        /// <summary>
        /// Builds the font family picker, with its selected item bound two-way and its enabled
        /// state gated by the "Collaboration.MarkupProperties" entitlement.
        /// </summary>
        private FontPickerControl BuildFontPickerControl(
            FontPickerDynamicPropertisToolbarComponent component)
        {
            FontPickerControl result = new FontPickerControl();

            result.SetBinding(FontPickerControl.SelectedItemProperty,
                                new Binding(component.BindingPath)
                {
                    Source = component.SourceObject, Mode = BindingMode.TwoWay
                });

            result.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject,
                    _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));

            if (component.IsRichText)
            {
                // The picker raises SelectedItemChanged itself, so rich text hooks a normal event
                // here rather than a property descriptor.
                result.SelectedItemChanged += RichTextControlValueChanged;
            }

            result.SetValue(AutomationProperties.AutomationIdProperty, "fontPicker");
            return result;
        }

        /// <summary>
        /// Builds an editable font size combo box whose text is bound to BindingPath. No Mode is
        /// given, so the binding uses the default mode of ComboBox.TextProperty.
        /// </summary>
        private ComboBox BuildFontSizeControl(
            FontSizeDynamicToolbarComponent component)
        {
            ComboBox cb = new ComboBox();

            cb.ItemsSource = component.ItemsSource;

            cb.SetBinding(ComboBox.TextProperty,
                new Binding(component.BindingPath) { Source = component.SourceObject});

            cb.ToolTip = component.ToolTipText;

            cb.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            // Sets the numeric-only attached properties: numeric input only, a maximum value of
            // 1000.0, a precision of 2, and the value hidden while the box is disabled.
            cb.SetValue(ComboBoxEditableNumericOnly.AllowNumericOnlyProperty,true);
            cb.SetValue(ComboBoxEditableNumericOnly.MaxValueProperty, 1000.0);
            cb.SetValue(ComboBoxEditableNumericOnly.PrecisionProperty, 2);
            cb.SetValue(ComboBoxEditableNumericOnly.HideValueOnDisabledProperty, true);
            // Sets the behavior that blocks key input while the combo box's text box does not have
            // focus.
            cb.SetValue(PreventComboBoxKeyInputTextboxNotFocused.PreventKeyInputTextboxNotFocusedProperty, true);
            // IsEditable must be true so the user can type a size that is not in ItemsSource.
            cb.IsEditable = true;

            // Rename original template's TextBox, to avoid name conflict in parent window
            cb.Template = Application.Current.TryFindResource("ComboBoxControlTemplateWithRenamedTextBox")
                as ControlTemplate;

            // A non-null IsAutoSizePath selects the auto-size variant, which also takes the
            // auto-size source together with the can-edit path and source. Otherwise the enabled
            // state depends only on the can-edit path and the entitlement. Both branches use
            // component.CanEditSource instead of SourceObject.
            if(component.IsAutoSizePath != null)
            {
                cb.SetBinding(UIElement.IsEnabledProperty,
                BuildAutoFontSizeDependentIsEnabledMultiBinding(component.IsAutoSizePath, component.AutoSizeSource, component.CanEditPath,
                    component.CanEditSource, _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));
            }
            else
            {
                cb.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.CanEditSource,
                    _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));
            }

            if (component.IsRichText)
            {
                // For rich text, changes to ComboBox.Text are watched through its property
                // descriptor. This handler is the one that DisposeComboBox removes.
                var comboBoxDescriptor =
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ComboBox.TextProperty, typeof(ComboBox));

                comboBoxDescriptor.AddValueChanged(cb, RichTextControlValueChanged);
            }

            cb.SetValue(AutomationProperties.AutomationIdProperty, "fontSize");

            return cb;
        }

        /// <summary>
        /// Detaches RichTextControlValueChanged from a combo box through property descriptors.
        /// Calling RemoveValueChanged for a handler that was never added does not fail, so this may
        /// also be called for boxes that were not rich text.
        /// </summary>
        private void DisposeComboBox(ComboBox cb)
        {
            var comboBoxDescriptor =
                System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ComboBox.TextProperty, typeof(ComboBox));

            comboBoxDescriptor.RemoveValueChanged(cb, RichTextControlValueChanged);

            // Also removes the handler from the SelectedItem descriptor, the second of the two
            // descriptor removals.
            var selectedItemChangedDescriptor =
                System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Selector.SelectedItemProperty, typeof(ComboBox));

            selectedItemChangedDescriptor.RemoveValueChanged(cb, RichTextControlValueChanged);
        }

        /// <summary>
        /// Builds the web tab control by binding its URL, navigation commands, loading state,
        /// favorites and flags to component.SourceObject.
        /// </summary>
        private WebTabControl BuildWebTabControl(WebTabComponent component)
        {
            WebTabControl control = new WebTabControl();

            // The path from nameof(component.URL) is just the string "URL", resolved on
            // SourceObject at run time. The source object must therefore expose properties with
            // the component's member names. UpdateSourceTrigger.PropertyChanged pushes each change
            // of the URL back to the source immediately instead of on focus loss.
            control.SetBinding(WebTabControl.URLProperty,
                new Binding(nameof(component.URL)) { Source = component.SourceObject, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

            control.SetBinding(WebTabControl.NavigateCommandProperty,
                new Binding(nameof(component.NavigateCommand)) { Source = component.SourceObject });

            control.SetBinding(WebTabControl.BackCommandProperty, 
                new Binding(nameof(component.BackCommand)) { Source = component.SourceObject});

            control.SetBinding(WebTabControl.ForwardCommandProperty, 
                new Binding(nameof(component.ForwardCommand)) { Source = component.SourceObject});

            control.SetBinding(WebTabControl.IsNavigatingProperty, 
                new Binding(nameof(component.IsPageLoading)) { Source = component.SourceObject});

            control.SetBinding(WebTabControl.StopCommandProperty, 
                new Binding(nameof(component.StopCommand)) { Source = component.SourceObject});

            control.SetBinding(WebTabControl.ReloadCommandProperty, 
                new Binding(nameof(component.ReloadPageCommand)) { Source = component.SourceObject});

            // Each web tab control gets its own WebFavoritesDataSource instance and binds to its
            // Items property, rather than to the component's source object.
            control.SetBinding(WebTabControl.FavoritesItemsSourceProperty, new Binding("Items") { Source = WebFavoritesDataSource.Create()});

            // These three paths are plain strings, so a renamed property on the source object is
            // not caught at compile time.
            control.SetBinding(WebTabControl.EditFavoritesCommandProperty, new Binding("EditFavoritesCommand") { Source = component.SourceObject});

            control.SetBinding(WebTabControl.AddToFavoritesCommandProperty, new Binding("AddToFavoritesCommand") { Source = component.SourceObject });

            control.SetBinding(WebTabControl.ControlFlagsProperty, new Binding("ControlFlags") { Source = component.SourceObject });

            control.SetValue(AutomationProperties.AutomationIdProperty, "webTab");

            return control;
        }
    }
}
