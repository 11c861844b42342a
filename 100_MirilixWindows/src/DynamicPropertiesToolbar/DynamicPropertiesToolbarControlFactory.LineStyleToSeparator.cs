/*
 * Builds the WPF controls that the dynamic properties toolbar shows for each kind of component:
 * line style pickers, toggle buttons, numeric spinners, colour pickers, text blocks, composite
 * panels and separators. Each builder creates a control and binds its value to
 * component.BindingPath on component.SourceObject. It binds IsEnabled through
 * BuildIsEnabledMultiBinding, which takes the component's CanEditPath and a feature entitlement
 * flag. The spinners and the colour picker get a pair of commands: one begins a transaction when
 * an edit starts, and the other ends it and rerenders the active document. BuildCompositeControl
 * recurses through BuildControl, so composite components can nest any of the other builders.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.AnalyticsHelpers;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars;
using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Support;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.UI.WPF.Converters;
using TransactionType = Mirilix.Revu.Model.Core.Interfaces.DocumentModels.TransactionType;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        private Controls.LineStylePicker BuildLineStyleControl(LineStyleDynamicPropertiesToolbarComponent component)
        {
            //check if CloudPlus
            var markup = (component.SourceObject as IAnnotationModel);
            // Only a single annotation model of type Cloud counts as cloud plus; any other source,
            // such as a multi-select view model, gives false.
            var cloudPlus = markup != null && markup.AnnotationType == AnnotationTypeEnum.Cloud;

            var control = new Controls.LineStylePicker(cloudPlus);
            // The picker is told which property name's change notifications to ignore. A cloud
            // uses the CloudPlusLineStyle name, and every other source uses
            // CloudPlusLeaderLineStyle.
            control.DataSource.LineStyleChangeSourceToIgnore = cloudPlus ? nameof(IAnnotationMarkupModel.CloudPlusLineStyle) : nameof(IAnnotationModel.CloudPlusLeaderLineStyle);

            control.VerticalAlignment = VerticalAlignment.Center;
            // The current style is read once by reflection on the public instance property named
            // by BindingPath. This lets the picker's name be set directly, before and apart from
            // the SelectedItem binding below.
            var style = (ILineStyleModel) (component.SourceObject.GetType().GetProperty(component.BindingPath, BindingFlags.Instance | BindingFlags.Public).GetValue(component.SourceObject));
            // A null style or a style without a name leaves the picker's default name in place.
            if (style?.Name != null){ control.LineStyleName = style.Name;} //DataSource named LineStyleName so it can be bound
            // The converter gets the same cloud plus flag as the picker, so both handle the value
            // in the same way.
            control.SetBinding(Controls.LineStylePicker.SelectedItemProperty,
                new Binding(component.BindingPath)
                {
                    Source = component.SourceObject,
                    Converter = new LineStyleConverter(cloudPlus)
                });
            control.SetBinding(Controls.LineStylePicker.LineStyleOptionsProperty,
                new Binding(component.LineStyleOptionsPath)
                {
                    Source = component.SourceObject
                });
            // The entitlement check runs once here and is passed as a plain bool, so the binding
            // does not follow later changes to the entitlement.
            control.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));

            // A LineStyleableViewModel source marks the picker as editing more than one annotation
            // at once.
            control.HasMultipleAnnotations = component.SourceObject is LineStyleableViewModel;

            // Analytics details are filled in only for a single annotation model. Other sources
            // leave the picker's defaults for MarkupClass, AnnotationType and CanLogAnalytics.
            if (component.SourceObject is IAnnotationModel markupModel)
            {
                control.MarkupClass = MarkupAnalyticsHelper.GetMarkupClass(markupModel);
                control.AnnotationType = markupModel.AnnotationType;
                // Annotations held in the temporary annotations collection do not log analytics.
                control.CanLogAnalytics = !_revuContext.TempAnnotationsCollection.Contains(component.SourceObject as IAnnotationModel);

                // Hide the manage button for cloud annotations because we hide the line style. Hide the manage button for
                // attachments because it wouldn't show up "correct" (Edit File info should go com).
                // We're not going to have users adding new line styles from DPT anyway.
                if (markupModel.AnnotationType == AnnotationTypeEnum.FileAttachment || markupModel.AnnotationType == AnnotationTypeEnum.Cloud)
                {
                    control.HideManage();
                }
            }

            control.ToolTip = component.ToolTipText;
            control.SetValue(AutomationProperties.AutomationIdProperty, "lineStyle");
            // The Manage button's enabled state comes from its own entitlement, apart from the
            // HideManage call above.
            control.IsManageEnabled = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.ManageLineStyles");
            return control;
        }

        /// <summary>
        /// Builds an image toggle bound to the show-segments property. Its enabled state depends on
        /// whether the component supplies a slope path.
        /// </summary>
        private ToggleButton BuildShowSegmentsControl(ShowSegmentsDynamicPropertiesToolbarComponent component)
        {
            var control = new BBImageToggleButton();
            control.Background = Brushes.Transparent;
            control.Image = control.FindResource("ShowSegmentsImage") as DrawingBrush;
            control.VerticalAlignment = VerticalAlignment.Center;
            control.SetBinding(ToggleButton.IsCheckedProperty, new Binding(component.BindingPath) {Source = component.SourceObject});

            // With a slope path the enabled state comes from the area measurement multi-binding.
            // Without one it falls back to the common edit check, with the feature flag fixed to
            // true.
            if (component.SlopePath != null)
            {
                control.SetBinding(UIElement.IsEnabledProperty, BuildAreaMeasurementMultiBinding(component.SlopePath, component.CanEditPath, component.SourceObject));
            }
            else
            {
                control.SetBinding(UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
            }
            control.ToolTip = component.ToolTipText;
            control.SetValue(AutomationProperties.AutomationIdProperty, "showSegments");

            return control;
        }

        private ToggleButton BuildHighlightControl(HighlightDynamicPropertiesToolbarComponent component)
        {
            // The transparent background leaves only the DrawingBrush image visible on the button.
            var control = new BBImageToggleButton() { Background = Brushes.Transparent};
            control.Image = control.FindResource("HighlightImage") as DrawingBrush;
            control.VerticalAlignment = VerticalAlignment.Center;
            control.SetBinding(ToggleButton.IsCheckedProperty, new Binding(component.BindingPath) { Source = component.SourceObject });
            // The highlight toggle can be edited only when the Collaboration.MarkupProperties
            // feature is enabled and CanEditPath allows it.
            control.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));
            control.ToolTip = component.ToolTipText;
            control.SetValue(AutomationProperties.AutomationIdProperty, "highlight");

            return control;
        }

        /// <summary>
        /// Builds a generic numeric spinner. Its limits, precision, step and display format come
        /// straight from the component, and the value binding is two-way.
        /// </summary>
        private BBNumericUpDown BuildNumUpDownControl(NumUpDownDynamicPropertiesToolbarComponent component)
        {
            var numControl = new BBNumericUpDown
            {
                VerticalAlignment = VerticalAlignment.Center,
                MinValue = component.MinimumValue,
                MaxValue = component.MaximumValue,
                Precision = component.Precision,
                Interval = (decimal)component.Increment,
                DisplayStringFormat = component.StringFormat
            };

            var sourceBinding = new Binding(component.BindingPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay
            };

            // The factor converter is added only when the stored value and the displayed value
            // differ by a scale. With a factor of 1 the value passes through unchanged.
            if (component.Factor != 1)
            {
                sourceBinding.Converter = new NumUpDownFactorConverter(component.Factor);
            }

            numControl.SetBinding(BBNumericUpDown.ValueProperty, sourceBinding);
            numControl.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
            // Begin and end commands bracket each spinner edit in one transaction, so the steps of
            // a single edit are grouped. The end command also triggers a rerender.
            numControl.BeginEditCommand = BuildStartTransactionCommand(component.TransactionManager, component.SourceObject);
            numControl.EndEditCommand = BuildEndTransactionCommand(component.TransactionManager);

            numControl.ToolTip = component.ToolTipText;
            numControl.SetValue(AutomationProperties.AutomationIdProperty, "lineWeight");
            return numControl;
        }

        private BBNumericUpDown BuildOpacityControl(OpacityDynamicPropertiesToolbarComponent component)
        {
            // The stored opacity is a fraction while the spinner shows whole percent: a maximum of
            // 1.0 and an increment of 0.05 become 100 and 5. The minimum is scaled in the same
            // way.
            var numControl = new BBNumericUpDown
            {
                VerticalAlignment = VerticalAlignment.Center,
                MinValue = (decimal)(component.MinimumValue * 100),
                MaxValue = (decimal)(component.MaximumValue * 100),
                Precision = 0,
                Interval = (decimal)component.Increment * 100,
                DisplayStringFormat = "{0}" + CoreLoc.Regional.Str10
            };

            // The converter moves the bound fraction to and from the spinner's percent scale, for
            // example 0.35 stored becomes 35 shown.
            numControl.SetBinding(BBNumericUpDown.ValueProperty,
                new Binding(component.BindingPath)
                {
                    Source = component.SourceObject,
                    Mode = BindingMode.TwoWay,
                    Converter = new FloatToPercentConverter()
                });
            numControl.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));
            numControl.BeginEditCommand = BuildStartTransactionCommand(component.TransactionManager, component.SourceObject);
            numControl.EndEditCommand = BuildEndTransactionCommand(component.TransactionManager);

            numControl.ToolTip = component.ToolTipText;
            numControl.SetValue(AutomationProperties.AutomationIdProperty, "opacity");

            return numControl;
        }

        /// <summary>
        /// Picks the name shown in the transaction title. The checks run in order and the first
        /// match wins, so a markup model returns its own Subject before the later type checks are
        /// tried. Anything that matches none of them is named as the document.
        /// </summary>
        private string GetTransactionSubject(object source)
        {
            if(source is IAnnotationMarkupModel annoMarkup)
                return annoMarkup.Subject;

            if(source is IAnnotationHyperlinkModel)
                return CoreLoc.Translated.StrFeatureHyperlink;

            if(source is CountAnnotationDynamicPropertieToolbarViewModel countAnno)
                return countAnno.Subject;

            // A collection of text-styleable items, as used for several selected markups, gets the
            // plural markups label instead of one subject.
            if(source is System.Collections.Generic.IEnumerable<Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions.ITextStyleableExtended>)
                return CoreLoc.Translated.StrMarkups;

            return CoreLoc.Translated.StrDocument;
        }

        /// <summary>
        /// Annotation models, count view models and collections of text-styleable items all record
        /// an Annotation transaction. Every other source records a Document transaction.
        /// </summary>
        private TransactionType GetTransactionType(object source)
        {
            if (source is IAnnotationModel)
                return TransactionType.Annotation;

            //not inheriting from IAnnotationModel
            if (source is CountAnnotationDynamicPropertieToolbarViewModel)
                return TransactionType.Annotation;

            //could be any annotation since these just need ITextStyleableExtended
            if (source is System.Collections.Generic.IEnumerable<Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions.ITextStyleableExtended>)
                return TransactionType.Annotation;

            return TransactionType.Document;
        }

        /// <summary>
        /// The subject and type are worked out inside the lambda. They are therefore read from the
        /// source each time an edit begins, not when the command is built.
        /// </summary>
        private ICommand BuildStartTransactionCommand(ITransactionManager transactionManager, object component)
        {
            return new RelayCommand<object>(
                _ =>
                {
                    // For example, a markup whose Subject is "Cloud" begins a transaction titled
                    // by StrEditX formatted with "Cloud", of type Annotation.
                    transactionManager.Begin(string.Format(CoreLoc.Translated.StrEditX, GetTransactionSubject(component)), GetTransactionType(component));
                });
        }

        /// <summary>
        /// The end command must follow a matching begin from BuildStartTransactionCommand on the
        /// same transaction manager.
        /// </summary>
        private ICommand BuildEndTransactionCommand(ITransactionManager transactionManager)
        {
            return new RelayCommand<object>(
                _ =>
                {
                    transactionManager.End();
                    // The rerender runs after End, so the view shows the committed values. The
                    // active document is read at the moment the edit ends.
                    _viewRefresher.DoViewRefresh(_activeData.ActiveDocument, RefreshFlags.Rerender);
                });
        }

        private BBColorPicker BuildColorPickerControl(ColorPickerDynamicPropertiesToolbarComponent component)
        {
            var control = new BBColorPicker
            {
                VerticalAlignment = VerticalAlignment.Center,
                AllowTransparent = component.AllowTransparent
            };
            control.SetBinding(BBColorPicker.SelectedColorProperty,
                new Binding(component.BindingPath)
                {
                    Source = component.SourceObject,
                    Mode = BindingMode.TwoWay,
                    Converter = new BBColorConverter()
                });
            // Unlike the other builders, the colour picker resolves CanEditPath against
            // component.CanEditSource instead of SourceObject.
            control.SetBinding(UIElement.IsEnabledProperty,
                BuildIsEnabledMultiBinding(component.CanEditPath, component.CanEditSource, true));
            control.ToolTip = component.ToolTipText;
            control.BeginEditCommand = BuildStartTransactionCommand(component.TransactionManager, component.SourceObject);
            control.EndEditCommand = BuildEndTransactionCommand(component.TransactionManager);
            control.SetValue(AutomationProperties.AutomationIdProperty, "colorPicker");
            // When no text editor is active, the null-conditional call does nothing.
            control.OnPopupClosed += (s, e) => _editTextManager.ActiveEditor?.FocusJump(); //forces commit on position editor on rotated text
            control.ColorSource = component.ColorSource.ToEnumerable();
            
            return control;
        }

        /// <summary>
        /// Lays child controls out in a horizontal row. Each child is built through BuildControl,
        /// so composites can hold other composites.
        /// </summary>
        private StackPanel BuildCompositeControl(BaseCompositeDynamicPropertiesToolbarComponent component)
        {
            var stackPanel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center};

            foreach (var childComponent in component.Components)
            {
                var childControl = BuildControl(childComponent);
                // Children for which BuildControl returns null are left out, and the panel keeps
                // only the rest.
                if (childControl != null){ stackPanel.Children.Add(childControl);}
            }

            //if this presenter has additional properties to set
            if (component is CompositeFontStyleDynamicPropertiesToolbarComponent fontStyleComponent)
            {
                if (fontStyleComponent.IsVisiblePath != null)
                {
                    // A single path binds straight through a boolean to visibility converter.
                    if (fontStyleComponent.IsVisiblePath.Length == 1)
                    {
                        stackPanel.SetBinding(UIElement.VisibilityProperty, 
                            new Binding(fontStyleComponent.IsVisiblePath[0]) { Source = component.SourceObject, Converter = new BooleanToVisibilityConverter() });
                    }
                    else
                    {
                        // Two or more paths feed one MultiBinding, each bound against the same
                        // source object. An empty array also takes this branch, giving a
                        // MultiBinding with no child bindings.
                        var multibind = new MultiBinding{Converter = new AnyToVisibilityConverter()};
                        foreach (var path in fontStyleComponent.IsVisiblePath)
                        {
                            multibind.Bindings.Add(new Binding(path) { Source = component.SourceObject });
                        }

                        stackPanel.SetBinding(UIElement.VisibilityProperty, multibind);
                    }
                }
            }
            return stackPanel;
        }

        /// <summary>
        /// Shows the bound value as read-only text. The 5-unit left margin separates it from the
        /// control before it.
        /// </summary>
        private TextBlock BuildTextControl(TextDynamicPropertiesToolbarComponent component)
        {
            var textBlock = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5,0,0,0)
            };
            // The binding is one-way, so the text block never writes back to the source.
            textBlock.SetBinding(TextBlock.TextProperty, new Binding(component.BindingPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.OneWay
            });

            textBlock.SetValue(AutomationProperties.AutomationIdProperty, "text");

            return textBlock;
        }

        /// <summary>
        /// Makes a text block with a label and value pair, so that we can tell what is what. Label provided
        /// comes from a localization source.
        /// </summary>
        /// <param name="component">DPT component. Label binding path is resolved against LocalizationSource.</param>
        private TextBlock BuildLabeledTextControl(LabeledTextDynamicPropertiesToolbarComponent component)
        {
            var textBlock = new TextBlock();

            // When requested, the whole block is hidden while the bound value is null or empty, so
            // no bare label is left showing.
            if (component.HideIfTextIsEmpty)
            {
                textBlock.SetBinding(UIElement.VisibilityProperty,
                    new Binding(component.BindingPath)
                    {
                        Source = component.SourceObject,
                        Mode = BindingMode.OneWay,
                        Converter = new StringNullOrEmptyToVisibilityConverter()
                    });
            }

            // The label text is bound to LocalizationSource, not SourceObject, so it follows the
            // localization source while the value follows the annotation.
            var labelRun = new Run();
            labelRun.SetBinding(Run.TextProperty, new Binding(component.LabelBindingPath)
            {
                Source = component.LocalizationSource,
                Mode = BindingMode.OneWay
            });
            labelRun.FontWeight = FontWeights.Bold;

            textBlock.Inlines.Add(labelRun);
            // A plain space run keeps the bold label and the value apart in the same text block.
            textBlock.Inlines.Add(new Run(" "));
            
            var valueRun = new Run();
            valueRun.SetBinding(Run.TextProperty, new Binding(component.BindingPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.OneWay
            });

            textBlock.Inlines.Add(valueRun);

            textBlock.VerticalAlignment = VerticalAlignment.Center;

            textBlock.SetValue(AutomationProperties.AutomationIdProperty, "labeledText");

            return textBlock;
        }

        /// <summary>
        /// Builds a divider for a horizontal toolbar row by rotating a standard Separator 90
        /// degrees.
        /// </summary>
        private Separator BuildSeparatorControl()
        {
            // The rotation is a LayoutTransform, so it is applied during layout. The 20-unit Width
            // is set before the rotation, so it becomes the line's vertical extent.
            return new Separator
            {
                LayoutTransform = new RotateTransform(90),
                Width = 20,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
