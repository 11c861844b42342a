/*
 * Builds the WPF controls for one group of dynamic properties toolbar components: eraser sizes,
 * count style, cutout, images, image mask tolerance, note icon, blank page insertion, blend mode,
 * stamp colours, crop, attachment extraction and attachment icon. Each builder takes a component
 * holding a source object and property paths, creates the control, binds its values to that
 * source, and sets an automation id. Most builders tie IsEnabled to the component's CanEditPath
 * through BuildIsEnabledMultiBinding. Button commands read the input manager or active data only
 * when clicked, so they act on the state at that moment rather than at build time. Composite
 * builders reuse the class's other Build methods and stack the results horizontally.
 */
using System;
using System.Windows.Media;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        // Eraser

        private EraserToolbarControl BuildEraserControl(EraserDynamicPropertiesToolbarComponent component)
        {
            // Each size command works only while the current interaction is an EraseInk. Because
            // of the null-conditional call, the argument is not evaluated when the cast fails, so
            // the assignment to the saved TabletEraseMode preference is skipped too. When it does
            // run, the assignment expression stores the mode and also passes that same value to
            // SetPenEraseMode. The command names do not match the enum names one to one: Small
            // sets StrokeBased, Medium sets Small, Large sets Medium, Special sets Large and
            // Delete sets XLarge.
            var control = new EraserToolbarControl
            {
                SmallEraserCommand = new RelayCommand<object>(_ => (_inputManager.CurrentInteraction as EraseInk)?.SetPenEraseMode(WinPreferencesBase.Keg.TabletEraseMode = WinPreferencesBase.PenEraseModeEnu.StrokeBased)),
                MediumEraserCommand = new RelayCommand<object>(_ => (_inputManager.CurrentInteraction as EraseInk)?.SetPenEraseMode(WinPreferencesBase.Keg.TabletEraseMode = WinPreferencesBase.PenEraseModeEnu.Small)),
                LargeEraserCommand = new RelayCommand<object>(_ => (_inputManager.CurrentInteraction as EraseInk)?.SetPenEraseMode(WinPreferencesBase.Keg.TabletEraseMode = WinPreferencesBase.PenEraseModeEnu.Medium)),
                SpecialEraserCommand = new RelayCommand<object>(_ => (_inputManager.CurrentInteraction as EraseInk)?.SetPenEraseMode(WinPreferencesBase.Keg.TabletEraseMode = WinPreferencesBase.PenEraseModeEnu.Large)),
                DeleteEraserCommand = new RelayCommand<object>(_ => (_inputManager.CurrentInteraction as EraseInk)?.SetPenEraseMode(WinPreferencesBase.Keg.TabletEraseMode = WinPreferencesBase.PenEraseModeEnu.XLarge))
            };

            // The automation id gives UI automation a fixed name for this control, separate from
            // its type or position on the toolbar.
            control.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "eraser");

            return control;
        }

        // CountStyle

        private CountStyleControl BuildCountStyleControl(CountStyleDynamicPropertiesToolbarComponent component)
        {
            var control = new CountStyleControl();

            // The style and colour bindings are TwoWay, so a choice in the control is written back
            // to the source object through StylePath and ColorPath.
            control.SetBinding(CountStyleControl.SelectedItemProperty, new System.Windows.Data.Binding(component.StylePath)
            {
                Source = component.SourceObject,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });

            control.SetBinding(CountStyleControl.ColorProperty, new System.Windows.Data.Binding(component.ColorPath)
            {
                Source = component.SourceObject,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });

            control.SetBinding(System.Windows.UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            // The begin command gets both the transaction manager and the source object, while the
            // end command gets only the manager. The control decides when to run each, so one edit
            // can be bracketed by a start and an end.
            control.BeginEditCommand = BuildStartTransactionCommand(component.TransactionManager, component.SourceObject);
            control.EndEditCommand = BuildEndTransactionCommand(component.TransactionManager);
            control.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "countStyle");

            return control;
        }

        // Cutout

        private CutoutToolbarControl BuildCutoutControl(CutoutDynamicPropertiesToolbarComponent component)
        {
            // The source object is cast with "as", so the control's constructor receives null when
            // the source is not an IInteractionManager. The two cutout commands come from the
            // component and are passed through unchanged.
            var control = new CutoutToolbarControl(component.SourceObject as IInteractionManager)
            {
                PolygonCutoutCommand = component.PolygonCutoutCommand,
                EllipseCutoutCommand = component.EllipseCutoutCommand
            };
            control.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "cutout");
            return control;
        }

        // Image

        private VectorFillBorder BuildImageControl(ImageDynamicPropertiesToolbarComponent component)
        {
            // This is a fixed 20 by 20 icon with no bindings. It shows a static picture chosen by
            // the component's image type.
            var control = new VectorFillBorder()
            {
                Margin = new System.Windows.Thickness(5, 0, 5, 0),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Width = 20,
                Height = 20,
                VectorFill = GetImageControlImage(component.Type)
            };
            control.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "image");
            return control;
        }

        /// <summary>
        /// Maps an image type to a brush from application resources. FindResource throws if the key
        /// is missing, and "as" yields null if the resource is not a DrawingBrush.
        /// </summary>
        private DrawingBrush GetImageControlImage(ImageDynamicPropertiesToolbarComponent.ImageType type)
        {
            switch (type)
            {
                case ImageDynamicPropertiesToolbarComponent.ImageType.Callout:
                    return System.Windows.Application.Current.FindResource("CalloutAnnotationImage") as DrawingBrush;
                case ImageDynamicPropertiesToolbarComponent.ImageType.Cloud:
                    return System.Windows.Application.Current.FindResource("CloudAnnotationImage") as DrawingBrush;
                // Any type other than Callout or Cloud gets a null fill, so the border is drawn
                // with no image.
                default:
                    return null;
            }
        }

        // Image Mask Tolerance

        private System.Windows.Controls.StackPanel BuildImageMaskToleranceControl(ImageMaskToleranceDynamicPropertiesToolbarComponent component)
        {
            var ret = new System.Windows.Controls.StackPanel()
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal
            };
            // The label and the number box use this one converter with the same parameter. They
            // are therefore always shown or hidden together, depending on whether the colour at
            // ColorPath equals BBColor.Transparent.
            var converter = new Windows.UI.WPF.Converters.EqualityConverter(System.Windows.Visibility.Collapsed, System.Windows.Visibility.Visible);
            // The label is built through the ordinary text builder, with the tolerance caption key
            // passed in. The label is given the same CanEditPath and source as the number box.
            var textControl = BuildTextControl(new TextDynamicPropertiesToolbarComponent(Mirilix.Core.Localization.CoreLoc.Translated, "StrToleranceColon", component.CanEditPath, component.SourceObject));
            textControl.SetBinding(System.Windows.UIElement.VisibilityProperty, new System.Windows.Data.Binding(component.ColorPath)
            {
                Source = component.SourceObject,
                Converter = converter,
                ConverterParameter = Mirilix.Core.Graphics.BBColor.Transparent,
            });
            ret.Children.Add(textControl);
            // The component is passed straight to the numeric up/down builder, which reads the
            // tolerance value path from it. Only this control gets the IsEnabled multi-binding
            // below.
            var control = BuildNumUpDownControl(component);
            control.SetBinding(System.Windows.UIElement.VisibilityProperty, new System.Windows.Data.Binding(component.ColorPath)
            {
                Source = component.SourceObject,
                Converter = converter,
                ConverterParameter = Mirilix.Core.Graphics.BBColor.Transparent,
            });
            control.SetBinding(System.Windows.UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            ret.Children.Add(control);
            ret.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "imageMaskTolerance");
            return ret;
        }

        // NoteIcon

        private NoteIconPickerControl BuildNoteIconControl(NoteIconDynamicPropertiesToolbarComponent component)
        {
            var control = new NoteIconPickerControl
            {
                ItemsSource = component.Items,
                ToolTip = component.ToolTipText
            };
            // This binding leaves Mode unset, so it uses the SelectedItem property's default mode.
            // The count style, blend mode and attachment icon pickers in this class set TwoWay
            // explicitly.
            control.SetBinding(NoteIconPickerControl.SelectedItemProperty, new System.Windows.Data.Binding(component.BindingPath)
            {
                Source = component.SourceObject
            });
            control.SetBinding(System.Windows.UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            control.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "noteIconPicker");
            return control;
        }

        // Page

        private System.Windows.Controls.Button BuildInsertPageControl(InsertBlankPageComponent component)
        {
            // The command's CanExecute checks the content management entitlement each time WPF
            // queries it. A WPF button whose command cannot execute is disabled, so this works
            // together with the IsEnabled binding below. The button is usable only when both allow
            // it.
            var control = new BBImageButton()
            {
                ToolTip = Mirilix.Core.Localization.CoreLoc.Translated.StrInsertBlankPage,
                Command = new RelayCommand<object>(_ => InsertBlankPageHelper.InsertBlankPage(_inputManager),
                    _ => _entitlementService.IsFeatureEnabled("ContentManagement.InsertExtractDeleteRotate")),
                Margin = new System.Windows.Thickness(5, 0, 5, 0),
                Height = 25,
                Background = System.Windows.Media.Brushes.Transparent,
                Image = System.Windows.Application.Current.FindResource("AddPageImage") as DrawingBrush
            };

            // Here IsEnabled is a plain single binding on CanEditPath rather than the
            // multi-binding used by the other controls in this class.
            control.SetBinding(System.Windows.UIElement.IsEnabledProperty, new System.Windows.Data.Binding(component.CanEditPath)
            {
                Source = component.SourceObject
            });
            // Visibility comes from a separate source, IsViewModeSource. The converter compares
            // the value with true, so the button collapses while view mode is on and shows
            // otherwise.
            control.SetBinding(System.Windows.UIElement.VisibilityProperty, new System.Windows.Data.Binding(component.IsViewModePath)
            {
                Source = component.IsViewModeSource,
                Converter = new Windows.UI.WPF.Converters.EqualityConverter()
                {
                    TrueValue = System.Windows.Visibility.Collapsed,
                    FalseValue = System.Windows.Visibility.Visible
                },
                ConverterParameter = true
            });
            ((System.Windows.DependencyObject)control).SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "insertPage");
            return control;
        }

        // Image blend mode

        private BlendModeControl BuildBlendModeControl(BlendModeDynamicPropertiesToolbarComponent component)
        {
            var control = new BlendModeControl
            {
                ItemsSource = component.Items,
                ToolTip = component.ToolTipText
            };

            control.SetBinding(BlendModeControl.SelectedItemProperty, new System.Windows.Data.Binding(component.BindingPath)
            {
                Source = component.SourceObject,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });

            control.SetBinding(System.Windows.UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            control.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "blendMode");
            return control;
        }

        // Stamp

        /// <summary>
        /// Builds change colors control
        /// </summary>
        /// <param name="component">Component</param>
        /// <returns>Change stamp colors control</returns>
        private System.Windows.Controls.Button BuildChangeColorsControl(ChangeStampColorsDynamicPropertiesToolbarComponent component)
        {
            // The stamp is looked up at click time. The active annotation is used if it is a
            // stamp; otherwise the temporary annotation is tried. If neither is a stamp, null is
            // passed on to ChangeColors, along with the input, entitlement and message services.
            var control = new BBImageButton
            {
                ToolTip = component.ToolTipText,
                Command = new RelayCommand<object>(_ => ChangeStampColorsHelper.ChangeColors(_activeData.ActiveDocumentContext.ActiveAnnotation as AnnotationBRXStamp ?? _activeData.TempAnnotation as AnnotationBRXStamp, _inputManager, _entitlementService, _messageManager)),
                Margin = new System.Windows.Thickness(5, 0, 5, 0),
                Height = 25,
                Background = System.Windows.Media.Brushes.Transparent,
                Image = System.Windows.Application.Current.FindResource("ColorProcessingImage") as DrawingBrush,
            };

            control.SetBinding(System.Windows.UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            ((System.Windows.DependencyObject)control).SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "changeColors");
            return control;
        }

        // Crop

        private Mirilix.Windows.UI.WPF.Controls.BBImageButton BuildCropControl(CropImageDynamicPropertiesToolbarComponent component)
        {
            // Clicking switches the input manager to the interaction registered under the name
            // "CropImage". The button stays enabled only through the CanEditPath multi-binding.
            var control = new Mirilix.Windows.UI.WPF.Controls.BBImageButton()
            {
                Image = System.Windows.Application.Current.FindResource("CropImage") as DrawingBrush,
                Command = new RelayCommand<object>(_ => _inputManager.SetCurrentInteraction("CropImage")),
                Margin = new System.Windows.Thickness(5, 0, 5, 0),
                Height = 25,
                Background = System.Windows.Media.Brushes.Transparent
            };
            control.SetBinding(System.Windows.UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            control.ToolTip = component.ToolTipText;
            ((System.Windows.DependencyObject)control).SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "crop");
            return control;
        }

        // Extract

        private System.Windows.Controls.Button BuildExtractControl(ExtractAttachmentDynamicPropertiesToolbarComponent component)
        {
            // As with stamp colours, the attachment is resolved at click time: the active
            // annotation if it is a file attachment, otherwise the temporary annotation, otherwise
            // null.
            var control = new BBImageButton()
            {
                ToolTip = component.ToolTipText,
                Command = new RelayCommand<object>(_ => AttachmentHelper.Extract(_activeData.ActiveDocumentContext.ActiveAnnotation as AnnotationFileAttachment ?? _activeData.TempAnnotation as AnnotationFileAttachment)),
                Margin = new System.Windows.Thickness(5, 0, 5, 0),
                Height = 25,
                Background = System.Windows.Media.Brushes.Transparent
            };

            // BooleanToVisibilityConverter maps true to Visible and false to Collapsed. The
            // extract button therefore disappears entirely, rather than being disabled, when the
            // source reports no attachment.
            control.SetBinding(System.Windows.UIElement.VisibilityProperty, new System.Windows.Data.Binding(component.HasAttachmentPath)
            {
                Source = component.SourceObject,
                Converter = new System.Windows.Controls.BooleanToVisibilityConverter()
            });
            control.SetBinding(System.Windows.UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            // The image is set after the bindings, unlike the other image buttons here, which set
            // it in the initializer. The result is the same, because the image does not depend on
            // any binding.
            control.Image = System.Windows.Application.Current.FindResource("ExtractAttachmentImage") as DrawingBrush;
            ((System.Windows.DependencyObject)control).SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "extract");

            return control;
        }

        // AttachmentIcon
        private System.Windows.Controls.StackPanel BuildAttachmentIconControl(AttachmentIconDynamicPropertiesToolbarComponent component)
        {
            // Composes four controls in one row: the icon picker, an icon colour picker, an
            // opacity control and a show-filename checkbox. The last three are shown or hidden
            // depending on which icon is currently selected.
            var ret = new System.Windows.Controls.StackPanel()
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal
            };

            var control = new AttachmentIconControl();
            control.ItemsSource = component.Items;
            control.ToolTip = component.ToolTipText;
            // TwoWay binding so that picking an icon writes back through IconPath. The colour,
            // opacity and checkbox visibility bindings below all observe this same path and switch
            // as soon as the choice changes.
            control.SetBinding(AttachmentIconControl.SelectedItemProperty, new System.Windows.Data.Binding(component.IconPath)
            {
                Source = component.SourceObject,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });
            control.SetBinding(System.Windows.UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            ret.Children.Add(control);
            // The colour picker is built from a new component that points at IconColorPath on the
            // same source and shares the same transaction manager. Colour edits therefore go
            // through the same transaction handling as the other toolbar edits.
            var colorControl = BuildColorPickerControl(new ColorPickerDynamicPropertiesToolbarComponent(component.SourceObject, component.IconColorPath, component.CanEditPath, Mirilix.Core.Localization.CoreLoc.Translated.StrIconColor, component.CanEditPath, component.TransactionManager));
            // The colour picker and the opacity control use the same converter arguments, compared
            // against Paperclip, so they appear and disappear together.
            colorControl.SetBinding(System.Windows.UIElement.VisibilityProperty, new System.Windows.Data.Binding(component.IconPath)
            {
                Source = component.SourceObject,
                Converter = new Mirilix.Windows.UI.WPF.Converters.EqualityConverter(System.Windows.Visibility.Collapsed, System.Windows.Visibility.Visible),
                ConverterParameter = FileAttachmentIconEnum.Paperclip,
            });
            colorControl.SetBinding(System.Windows.UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            ret.Children.Add(colorControl);

            // The opacity control reads IconOpacityPath and is given the StrOpacity caption and
            // the shared transaction manager.
            var opacityControl = BuildOpacityControl(new OpacityDynamicPropertiesToolbarComponent(component.SourceObject, component.IconOpacityPath, component.CanEditPath, Mirilix.Core.Localization.CoreLoc.Translated.StrOpacity, component.TransactionManager));
            opacityControl.SetBinding(System.Windows.UIElement.VisibilityProperty, new System.Windows.Data.Binding(component.IconPath)
            {
                Source = component.SourceObject,
                Converter = new Mirilix.Windows.UI.WPF.Converters.EqualityConverter(System.Windows.Visibility.Collapsed, System.Windows.Visibility.Visible),
                ConverterParameter = FileAttachmentIconEnum.Paperclip,
            });
            ret.Children.Add(opacityControl);

            // The checkbox binds ShowFileNamePath and passes null for one of its component
            // arguments.
            var checkBox = BuildCheckboxControl(new CheckBoxDynamicPropertiesToolbarComponent(component.SourceObject, component.ShowFileNamePath, component.CanEditPath, null, Mirilix.Core.Localization.CoreLoc.Translated.StrShowFilename));
            // The converter arguments are swapped compared with the colour and opacity bindings.
            // For any icon value, the checkbox is therefore visible exactly when those two are
            // collapsed, and the reverse.
            checkBox.SetBinding(System.Windows.UIElement.VisibilityProperty, new System.Windows.Data.Binding(component.IconPath)
            {
                Source = component.SourceObject,
                Converter = new Mirilix.Windows.UI.WPF.Converters.EqualityConverter(System.Windows.Visibility.Visible, System.Windows.Visibility.Collapsed),
                ConverterParameter = FileAttachmentIconEnum.Paperclip,
            });
            ret.Children.Add(checkBox);
            ret.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "attachmentIcon");

            return ret;
        }
    }
}
