/*
 * Builds the WPF controls for the shape, hyperlink-style, hatch-pattern, line-ending, caption,
 * measurement-totals and simple font-style entries of the dynamic properties toolbar, each from a
 * component object that supplies a source object and property paths. Each builder creates a
 * control, binds its properties to paths on the component's source object, and ties IsEnabled to
 * the component's CanEditPath through BuildIsEnabledMultiBinding, often together with an
 * entitlement check. Controls that edit in several steps get begin and end edit commands built on
 * the component's TransactionManager. Every builder sets an automation id on the finished control
 * before returning it.
 */
using System;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Data;
using System.Windows.Automation;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Windows.DynamicPropertiesToolbar;
using DradeZa.Annotations;
using Mirilix.Windows.UI.WPF.Converters;
using Mirilix.Windows.UI.WPF.Behaviors;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing; 
using Mirilix.Windows.UI.WPF;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        /// <summary>
        /// Creates a shape picker listing component.Items, with the selected shape bound two-way to
        /// BindingPath on the source object, so picking a shape writes straight back to the source.
        /// </summary>
        ShapePickerControl BuildShapeControl(ShapeDynamicPropertiesToolbarComponent component)
        {
            var shapeControl = new ShapePickerControl
            {
                ItemsSource = component.Items,
                ToolTip = component.ToolTipText
            };
            shapeControl.SetBinding(ShapePickerControl.SelectedItemProperty, new Binding(component.BindingPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay
            });
            // The entitlement check runs once, while the control is built, and its boolean is
            // handed to the multi-binding as a fixed input; a later change in entitlement does not
            // reach this control.
            shapeControl.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));
            // The automation id gives UI automation a fixed name to find this control by.
            shapeControl.SetValue(AutomationProperties.AutomationIdProperty, "shape");
            return shapeControl;
        }

        /// <summary>
        /// Lays out, left to right, a "Style:" label, a style combo box, a color picker, a
        /// line-weight spinner and, when requested, an edit button. The last two edit controls show
        /// or hide on their own as the bound style value changes.
        /// </summary>
        StackPanel BuildHyperlinkStyleControl(HyperlinkStyleDynamicPropertiesToolbarComponent component)
        {
            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            // The label is made through BuildTextControl from a throwaway text component that uses
            // the same CanEditPath and source object as the hyperlink component.
            var styleText = BuildTextControl(new TextDynamicPropertiesToolbarComponent
                (CoreLoc.Translated, nameof(CoreLoc.Translated.StrStyleColon),
                    component.CanEditPath, component.SourceObject));
            // Here IsEnabled is set as a plain value from the entitlement check, so the label does
            // not follow CanEditPath the way the combo box does.
            styleText.SetValue(UIElement.IsEnabledProperty, _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"));
            panel.Children.Add(styleText);

            var styleComboBox = new ComboBox { ItemsSource = component.Items };
            styleComboBox.ToolTip = component.ToolTipText;
            // The converter gets the same Items collection the combo box shows, so it can pair the
            // HyperlinkStyleEnum value at StylePath with an entry of that collection in both
            // directions.
            styleComboBox.SetBinding(Selector.SelectedItemProperty, new Binding(component.StylePath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay,
                Converter = new DropDownItemConverter<HyperlinkStyleEnum>(component.Items)
            });
            styleComboBox.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));
            styleComboBox.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            styleComboBox.SetValue(AutomationProperties.AutomationIdProperty, "hyperlinkStyleCb");
            panel.Children.Add(styleComboBox);

            // The color picker is built from a new component that reuses the hyperlink component's
            // source object, ColorPath, CanEditPath and TransactionManager, so its edits go
            // through the same transaction handling as the other controls.
            var colorPicker = BuildColorPickerControl(
                new ColorPickerDynamicPropertiesToolbarComponent
                (component.SourceObject, component.ColorPath, component.CanEditPath, CoreLoc.Translated.StrBlendModeColor, component.SourceObject, component.TransactionManager));
            // Visibility is read one-way from StylePath and compared with
            // HyperlinkStyleEnum.NoIndicator by the equality converter. The picker therefore shows
            // or hides each time the style changes, without any code here running again.
            colorPicker.SetBinding(Viewbox.VisibilityProperty, new Binding(component.StylePath)
            {
                Source = component.SourceObject,
                Converter = new EqualityConverter(Visibility.Collapsed, Visibility.Visible),
                ConverterParameter = HyperlinkStyleEnum.NoIndicator
            });
            panel.Children.Add(colorPicker);

            // The literal arguments give the spinner its numeric limits, step and precision. The
            // "{0} pt" pattern puts a unit after the number, so a formatted value of 1.5 reads
            // "1.5 pt".
            var hyperlinkLineThicknessUpDown = BuildNumUpDownControl(new NumUpDownDynamicPropertiesToolbarComponent(
                component.SourceObject, component.LineWeightPath, component.CanEditPath,
                CoreLoc.Translated.StrLineWeight, .01M, 12M, .25, false, 2, component.TransactionManager, "{0} pt", 1));
            // Like the color picker, the spinner takes its visibility from the current style, here
            // through a converter that works on the style value alone.
            hyperlinkLineThicknessUpDown.SetBinding(Viewbox.VisibilityProperty, new Binding(component.StylePath)
            {
                Source = component.SourceObject,
                Converter = new HyperlinkLineThicknessVisibilityConverter(),
            });
            panel.Children.Add(hyperlinkLineThicknessUpDown);

            // The edit button is only built when the component asks for it. Otherwise the panel
            // ends with the spinner.
            if (component.ShowEditButton)
            {
                var editButton = new Button
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Height = 25,
                    Content = CoreLoc.Translated.StrEditEllipses
                };
                editButton.Background = Brushes.Transparent;
                // The annotation to edit is looked up each time the command runs, not when the
                // button is built. The command takes the active annotation of the active document
                // context if there is one, and otherwise falls back to TempAnnotation. If the
                // result is not an AnnotationHyperlink, the as-cast passes null to EditAction.
                editButton.Command = new RelayCommand<object>((obj) =>
                {
                    Annotation activeAnnotation = null;
                    DocumentContext documentContext = _activeData.ActiveDocumentContext;
                    if (documentContext != null)
                    {
                        activeAnnotation = documentContext.ActiveAnnotation;
                    }
                    activeAnnotation = activeAnnotation ?? _activeData.TempAnnotation;
                    EditActionHelper.EditAction(activeAnnotation as AnnotationHyperlink, _messageManager, _inputManager);
                });
                // This visibility is decided only once, at build time. The button is collapsed
                // when there is no active document context or it has no active annotation, even
                // though the command itself could fall back to TempAnnotation, and it does not
                // reappear later.
                if (_activeData.ActiveDocumentContext?.ActiveAnnotation == null)
                {
                    editButton.Visibility = Visibility.Collapsed;
                }

                // Passing true leaves CanEditPath as the only input that can disable the button.
                editButton.SetBinding(UIElement.IsEnabledProperty,
                    BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
                panel.Children.Add(editButton);
            }
            panel.SetValue(AutomationProperties.AutomationIdProperty, "hyperlinkStyle");
            return panel;
        }

        /// <summary>
        /// Creates a hatch pattern picker whose pattern, color and scale are each bound two-way to
        /// their own path on the source object, each through its own converter between the source's
        /// value and the picker's property type.
        /// </summary>
        HatchPatternPicker BuildHatchPatternControl(HatchPatternDynamicPropertiesToolbarComponent component)
        {
            var hatchControl = new HatchPatternPicker();
            hatchControl.SetBinding(HatchPatternPicker.SelectedItemProperty, new Binding(component.BindingPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay,
                Converter = new HatchPatternConverter()
            });
            hatchControl.SetBinding(HatchPatternPicker.SelectedColorProperty, new Binding(component.ColorPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay,
                Converter = new BBColorConverter()
            });
            hatchControl.SetBinding(HatchPatternPicker.HatchScaleProperty, new Binding(component.ScalePath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay,
                Converter = new MultiplyBy100Converter()
            });
            // Unlike the shape and style controls, this enable binding passes true, so only
            // CanEditPath governs it. Entitlement gates only the manage feature further down.
            hatchControl.SetBinding(UIElement.IsEnabledProperty, 
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
            // The begin command opens a transaction on the component's TransactionManager for the
            // source object, and the end command closes it. The picker must run them as a pair
            // around an edit so that a multi-step change lands in one transaction.
            hatchControl.BeginEditCommand = BuildStartTransactionCommand(component.TransactionManager,
                component.SourceObject);
            hatchControl.EndEditCommand = BuildEndTransactionCommand(component.TransactionManager);
            hatchControl.IsManageEnabled = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.ManageHatchPatterns");
            hatchControl.SetValue(AutomationProperties.AutomationIdProperty, "hatchPattern");
            return hatchControl;
        }

        /// <summary>
        /// Configures a control with start and end line-ending style pickers, scale selectors and a
        /// fill color. The start-side bindings exist only when the component shows the start
        /// ending.
        /// </summary>
        LineEndingsControl BuildLineEndingControl(LineEndingsDynamicPropertiesToolbarComponent component)
        {
            var lineEndingControl = new LineEndingsControl();
            // The first argument picks the start or end side, and the ShowStart flags go in both
            // negated and as they are. The data sources must be assigned before the style bindings
            // below, because each LineEndingConverter is built from the data source already stored
            // on the control.
            lineEndingControl.StartLineEndingStyleDataSource =
                LineEndingDataSource.Create(true, !component.ShowStart, component.ShowStart);
            lineEndingControl.EndLineEndingStyleDataSource =
                LineEndingDataSource.Create(false, !component.ShowStart, component.ShowStart);
            lineEndingControl.LineEndingScaleDataSource = component.ItemsSource;
            lineEndingControl.ShowStart = component.ShowStart;
            // When ShowStart is false, the start style and start scale stay unbound, so the
            // source's start values are never shown or changed.
            if (component.ShowStart)
            {
                // No Mode is set on the style and scale bindings, so their direction is the
                // default from each dependency property's metadata. The fill color binding, by
                // contrast, is explicitly two-way.
                lineEndingControl.SetBinding(LineEndingsControl.SelectedStartStyleProperty,
                    new Binding(component.StartStyleTypePath)
                    {
                        Source = component.SourceObject,
                        Converter =
                            new LineEndingConverter(
                                lineEndingControl.StartLineEndingStyleDataSource)
                    });

                lineEndingControl.SetBinding(LineEndingsControl.SelectedStartScaleProperty,
                    new Binding(component.StartStyleScalePath)
                    {
                        Source = component.SourceObject
                    });
            }
            lineEndingControl.SetBinding(LineEndingsControl.SelectedEndStyleProperty,
                new Binding(component.EndStyleTypePath)
                {
                    Source = component.SourceObject,
                    Converter =
                        new LineEndingConverter(
                            lineEndingControl.EndLineEndingStyleDataSource)
                });

            // The start and end style pickers are always enabled on their own. Only the two scale
            // selectors depend on entitlement, and the whole control still depends on CanEditPath.
            lineEndingControl.IsStartEnabled = true;
            lineEndingControl.IsStartScaleEnabled = _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            lineEndingControl.IsEndEnabled = true;
            lineEndingControl.IsEndScaleEnabled = _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            lineEndingControl.SetBinding(UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));

            lineEndingControl.SetBinding(LineEndingsControl.SelectedEndScaleProperty,
                new Binding(component.EndStyleScalePath)
                {
                    Source = component.SourceObject
                });
            lineEndingControl.SetBinding(LineEndingsControl.FillColorProperty,
                new Binding(component.FillColorPath)
                {
                    Source = component.SourceObject,
                    Mode = BindingMode.TwoWay,
                    Converter = new BBColorConverter()
                });
            // The begin/end edit commands are built the same way as for the hatch picker, so a
            // line-ending edit is grouped into one transaction on the component's
            // TransactionManager.
            lineEndingControl.BeginEditCommand = BuildStartTransactionCommand(component.TransactionManager,
                component.SourceObject);
            lineEndingControl.EndEditCommand = BuildEndTransactionCommand(component.TransactionManager);
            lineEndingControl.SetValue(AutomationProperties.AutomationIdProperty, "lineEnding");
            return lineEndingControl;
        }

        /// <summary>
        /// Creates an image button whose popup holds a captions control. The caption toggle binds
        /// two-way to the source object, while the list of caption types comes from the separate
        /// CaptionDataSource.
        /// </summary>
        ImagePopupButton BuildCaptionControl(CaptionFlyoutDynamicPropertiesToolbarComponent component)
        {
            var captionControl = new ImagePopupButton();
            captionControl.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            // FindResource throws if no resource has this key. If the resource exists but is not a
            // DrawingBrush, the as-cast leaves Image null.
            captionControl.Image = Application.Current.FindResource("CaptionImage") as DrawingBrush;
            var control = new CaptionsControl();
            control.SetBinding(CaptionsControl.ShowCaptionsProperty, new Binding(component.ShowCaptionPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay,
            });
            // The binding's source is CaptionDataSource, not SourceObject, so CaptionTypesPath is
            // looked up on that object.
            control.SetBinding(CaptionsControl.CaptionsItemsSourceProperty,
                new Binding(component.CaptionTypesPath) { Source = component.CaptionDataSource });
            control.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
            captionControl.PopupContent = control;
            captionControl.ToolTip = component.ToolTipText;
            captionControl.SetValue(AutomationProperties.AutomationIdProperty, "caption");
            return captionControl;
        }

        /// <summary>
        /// Creates a popup button whose header and popup content both read from the component's
        /// MeasurementTotals object, the header by a binding to HeaderText and the content through
        /// its DataContext.
        /// </summary>
        PopupButton BuildMeasurementTotalsControl(MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent component)
        {
            var popupButton = new PopupButton();
            popupButton.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            popupButton.SetBinding(PopupButton.HeaderProperty,
                new Binding(nameof(MeasurementTotalsDataSource.HeaderText))
                {
                    Source = component.MeasurementTotals
                });
            popupButton.ToolTip = component.ToolTipText;
            var control = new MeasureTotalsControl() { DataContext = component.MeasurementTotals };
            // The handler records an analytics event every time the drop-down opens, not only the
            // first time.
            popupButton.DropDownOpened += (sender, args) => _analytics.EventTrack(AnalyticsCategory.DynamicPropertiesToolbarInteractions, "OpenedTotals");
            popupButton.PopupContent = control;
            popupButton.SetValue(AutomationProperties.AutomationIdProperty, "totals");
            return popupButton;
        }

        /// <summary>
        /// Builds a flyout button that shows a more simple font style control. The bold, italic etc buttons,
        /// not the underlying font selector control
        /// </summary>
        PopupButton BuildSimpleFontStyleControl(SimpleFontStyleDynamicPropertiesToolbarComponent component)
        {
            // The popup contains bold, italic, underline and strike-through toggles, each bound
            // two-way to its own path on the source object.
            var popupButton = new PopupButton();
            popupButton.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
            popupButton.Header = CoreLoc.Translated.StrStyle;
            popupButton.ToolTip = component.ToolTipText;
            var fontStyleControl = new FontStyleSimpleControl();
            fontStyleControl.SetBinding(FontStyleSimpleControl.BoldProperty, new Binding(component.IsBoldPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay
            });
            fontStyleControl.SetBinding(FontStyleSimpleControl.ItalicProperty, new Binding(component.IsItalicPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay
            });
            fontStyleControl.SetBinding(FontStyleSimpleControl.UnderlineProperty, new Binding(component.IsUnderlinedPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay
            });
            fontStyleControl.SetBinding(FontStyleSimpleControl.StrikeThroughProperty, new Binding(component.IsStrikeThroughPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay
            });
            // The enable binding reads CanEditPath from CanEditSource rather than SourceObject, so
            // editability here can come from a different object than the style values.
            fontStyleControl.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.CanEditSource, _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));

            popupButton.PopupContent = fontStyleControl;
            // When IsVisiblePath is null, no visibility binding is made, so the button keeps its
            // default visibility.
            if (component.IsVisiblePath != null)
            {
                // With exactly one path, the standard BooleanToVisibilityConverter maps true to
                // Visible and false to Collapsed.
                if (component.IsVisiblePath.Length == 1)
                {
                    popupButton.SetBinding(UIElement.VisibilityProperty, new Binding(component.IsVisiblePath[0])
                    {
                        Source = component.SourceObject,
                        Converter = new BooleanToVisibilityConverter()
                    });
                }
                else
                {
                    // With more than one path, and also with an empty array, a multi-binding
                    // gathers every path's value from the source object and
                    // AnyToVisibilityConverter decides the button's visibility from them. An empty
                    // array gives the multi-binding no child bindings at all.
                    var multiBinding = new MultiBinding
                    {
                        Converter = new AnyToVisibilityConverter(),
                    };

                    foreach (var path in component.IsVisiblePath)
                    {
                        multiBinding.Bindings.Add(new Binding(path) { Source = component.SourceObject });
                    }
                    popupButton.SetBinding(UIElement.VisibilityProperty, multiBinding);
                }
            }

            popupButton.SetValue(AutomationProperties.AutomationIdProperty, "simpleFontStyle");
            return popupButton;
        }
    }
}
