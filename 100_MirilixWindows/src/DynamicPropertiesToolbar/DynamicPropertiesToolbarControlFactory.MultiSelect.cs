/*
 * Builds the WPF controls for several toolbar components and wires each control's dependency
 * properties to bindings on that component's SourceObject. The components covered are measurement
 * units, group info, project activity, refresh, invite, flag direction and the auto-size text box.
 * A group of helpers builds IsEnabled bindings. Each helper first asks IsTempAnnotaiton whether
 * the bound source is a temporary annotation, then checks whether the active document is a studio
 * session document, and passes both flags to a converter's constructor. Because those flags are
 * plain booleans, they are fixed when the binding is built and do not follow later changes to the
 * document or to the temporary annotation collection. Most controls are also tagged with an
 * automation id.
 */
using System;


namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;
    using Mirilix.Core.Brand;
    using Mirilix.Core.Entitlement;
    using Mirilix.Core.Localization;
    using Mirilix.Types.Core.Enums;
    using Mirilix.Types.Core.Measurements;
    using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
    using Mirilix.Windows.Support;
    using Mirilix.Windows.UI.WPF.Controls;
    using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
    using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        /// <summary>
        /// Every binding here uses measureUnit.SourceObject as its Source, but each path is built
        /// with nameof on measureUnit's own members. nameof yields only the last identifier, for
        /// example "Precision", or "MeasurementProperties.LengthVisible" once concatenated. The
        /// component and SourceObject must therefore expose identically named properties. If a name
        /// differs, WPF reports a binding error to trace output and the control keeps its default
        /// value; no exception is thrown.
        /// </summary>
        private PopupButton BuildMeasureUnitsControl(MeasureUnitsDynamicPropertiesToolbarComponent measureUnit)
        {
            PopupButton popupButton = new PopupButton() { Header = CoreLoc.Translated.StrUnits };

            MeasureUnitsControl measureUnitsControl = new MeasureUnitsControl();
            measureUnitsControl.DataContext = measureUnit.SourceObject;

            // The unit lists are assigned directly rather than bound, so they are read once when
            // the control is built.
            measureUnitsControl.LengthMeasureUnitsSource = MeasureUnitHelper.TargetMeasureUnits;
            measureUnitsControl.SlopeTypeSource = measureUnit.SlopeTypesDataSource;
            // Precision is OneWay: the control displays it but never writes an edit back to the
            // source. RiseDropUnit and WidthAndHeightUnit below follow the same rule, while the
            // selected units and values are TwoWay.
            measureUnitsControl.SetBinding(MeasureUnitsControl.PrecisionValueProperty, new Binding(nameof(measureUnit.Precision)) { Source = measureUnit.SourceObject, Mode = BindingMode.OneWay });
            measureUnitsControl.SetBinding(MeasureUnitsControl.SelectedLengthUnitProperty, new Binding(nameof(measureUnit.LengthUnit)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });

            measureUnitsControl.AreaMeasureUnitsSource = MeasureUnitHelper.AreaMeasureUnits;
            measureUnitsControl.SetBinding(MeasureUnitsControl.SelectedAreaUnitProperty, new Binding(nameof(measureUnit.AreaUnit)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });

            measureUnitsControl.VolumeMeasureUnitsSource = MeasureUnitHelper.VolumeMeasureUnits;
            measureUnitsControl.SetBinding(MeasureUnitsControl.SelectedVolumeUnitProperty, new Binding(nameof(measureUnit.VolumeUnit)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });

            measureUnitsControl.SetBinding(MeasureUnitsControl.DepthValueProperty, new Binding(nameof(measureUnit.Depth)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });
            measureUnitsControl.SetBinding(MeasureUnitsControl.RiseDropValueProperty, new Binding(nameof(measureUnit.RiseDrop)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });
            measureUnitsControl.SetBinding(MeasureUnitsControl.SlopeValueProperty, new Binding(nameof(measureUnit.Slope)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });
            measureUnitsControl.SetBinding(MeasureUnitsControl.PitchRunValueProperty, new Binding(nameof(measureUnit.PitchRun)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });
            measureUnitsControl.SetBinding(MeasureUnitsControl.SelectedDepthUnitProperty, new Binding(nameof(measureUnit.DepthUnit)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });
            measureUnitsControl.SetBinding(MeasureUnitsControl.RiseDropUnitProperty, new Binding(nameof(measureUnit.RiseDropUnit)) { Source = measureUnit.SourceObject, Mode = BindingMode.OneWay });
            measureUnitsControl.SetBinding(MeasureUnitsControl.SelectedSlopeTypeProperty, new Binding(nameof(measureUnit.SlopeType)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay, Converter = new DropDownItemConverter<SlopeTypeEnum>(measureUnit.SlopeTypesDataSource) });

            measureUnitsControl.SetBinding(MeasureUnitsControl.WidthValueProperty, new Binding(nameof(measureUnit.Width)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });
            measureUnitsControl.SetBinding(MeasureUnitsControl.HeightValueProperty, new Binding(nameof(measureUnit.Height)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });
            measureUnitsControl.SetBinding(MeasureUnitsControl.WidthAndHeightUnitProperty, new Binding(nameof(measureUnit.WidthAndHeightUnit)) { Source = measureUnit.SourceObject, Mode = BindingMode.OneWay });

            // One BooleanToVisibilityConverter instance is shared by all the visibility bindings.
            // It maps true to Visible and false to Collapsed, so a hidden section takes up no
            // layout space.
            BooleanToVisibilityConverter converter = new BooleanToVisibilityConverter();

            // These are nested paths through MeasurementProperties. If MeasurementProperties is
            // null, the binding cannot resolve and the control's visibility property keeps its
            // default.
            measureUnitsControl.SetBinding(MeasureUnitsControl.LengthVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.LengthVisible)) { Source = measureUnit.SourceObject, Converter = converter });
            measureUnitsControl.SetBinding(MeasureUnitsControl.AreaVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.AreaVisible)) { Source = measureUnit.SourceObject, Converter = converter });
            measureUnitsControl.SetBinding(MeasureUnitsControl.VolumeVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.VolumeVisible)) { Source = measureUnit.SourceObject, Converter = converter });
            measureUnitsControl.SetBinding(MeasureUnitsControl.DepthVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.DepthVisible)) { Source = measureUnit.SourceObject, Converter = converter });
            measureUnitsControl.SetBinding(MeasureUnitsControl.RiseDropVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.RiseDropVisible)) { Source = measureUnit.SourceObject, Converter = converter });
            measureUnitsControl.SetBinding(MeasureUnitsControl.SlopeVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.SlopeVisible)) { Source = measureUnit.SourceObject, Converter = converter });
            // Width/height visibility comes from ShowWidthAndHeight on the source itself, not from
            // MeasurementProperties like the rows above.
            measureUnitsControl.SetBinding(MeasureUnitsControl.WidthHeightVisibilityProperty, new Binding(nameof(measureUnit.ShowWidthAndHeight)) { Source = measureUnit.SourceObject, Converter = converter });

            // The enabled bindings have no converter, so each *Editable property must already be a
            // bool.
            measureUnitsControl.SetBinding(MeasureUnitsControl.LengthEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.LengthEditable)) { Source = measureUnit.SourceObject });
            measureUnitsControl.SetBinding(MeasureUnitsControl.AreaEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." +  nameof(measureUnit.MeasurementProperties.AreaEditable)) { Source = measureUnit.SourceObject });
            measureUnitsControl.SetBinding(MeasureUnitsControl.VolumeEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.VolumeEditable)) { Source = measureUnit.SourceObject });
            measureUnitsControl.SetBinding(MeasureUnitsControl.DepthEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.DepthEditable)) { Source = measureUnit.SourceObject });
            measureUnitsControl.SetBinding(MeasureUnitsControl.RiseDropEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.RiseDropEditable)) { Source = measureUnit.SourceObject });
            measureUnitsControl.SetBinding(MeasureUnitsControl.SlopeEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.SlopeEditable)) { Source = measureUnit.SourceObject });
            // The combined width/height enabled state follows HeightEditable only; it does not
            // check width.
            measureUnitsControl.SetBinding(MeasureUnitsControl.WidthHeightEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.HeightEditable)) { Source = measureUnit.SourceObject });

            popupButton.PopupContent = measureUnitsControl;
            // "units" is the automation id by which UI automation locates this popup button.
            popupButton.SetValue(AutomationProperties.AutomationIdProperty, "units");
            return popupButton;
        }

        private ImagePopupButton BuildGroupInfoComponent(GroupInfoDynamicPropertiesToolbarComponent component)
        {
            // The group info popup reuses the subject/label/layer builder. Its PopupContent must
            // be a SubjectLabelLayerControl, because the `as` cast below is dereferenced without a
            // null check. ShowLabel is copied from HasLabel once rather than bound, so later
            // changes to HasLabel are not reflected.
            var groupInfoControl = this.BuildSubjectLabelLayerControl(component);
            (groupInfoControl.PopupContent as SubjectLabelLayerControl).ShowLabel = component.HasLabel;
            groupInfoControl.SetValue(AutomationProperties.AutomationIdProperty, "groupInfo");
            return groupInfoControl;
        }

        /// <summary>
        /// The binding paths here come from the component as strings (BindingPath,
        /// ClearActivitiesCommandPath) rather than from nameof. The component therefore decides
        /// which source properties feed the activity list and the clear command.
        /// </summary>
        private StudioProjectActivityControl BuildProjectActivityControl(StudioProjectActivityDynamicPropertiesToolbarComponent component)
        {
            StudioProjectActivityControl control = new StudioProjectActivityControl();
            control.SetBinding(StudioProjectActivityControl.ItemsSourceProperty, new Binding(component.BindingPath) { Source = component.SourceObject });
            control.SetBinding(StudioProjectActivityControl.ClearActivitiesCommandProperty, new Binding(component.ClearActivitiesCommandPath) { Source = component.SourceObject });
            control.SetValue(AutomationProperties.AutomationIdProperty, "studioProjectActivity");
            return control;
        }

        /// <summary>
        /// The three bindings use default mode on paths supplied by the component: the updating
        /// flag, the has-updates flag, and the command that requests an update. No automation id is
        /// set on this control.
        /// </summary>
        private RefreshButtonControl BuildRefreshButtonControl(RefreshButtonDynamicPropertiesToolbarComponent drawingRefresh)
        {
            RefreshButtonControl control = new RefreshButtonControl();
            control.SetBinding(RefreshButtonControl.IsUpdatingProperty, new Binding(drawingRefresh.IsUpdatingPath) { Source = drawingRefresh.SourceObject });
            control.SetBinding(RefreshButtonControl.HasUpdatesProperty, new Binding(drawingRefresh.HasUpdatesPath) { Source = drawingRefresh.SourceObject });
            control.SetBinding(RefreshButtonControl.RequestUpdateCommandProperty, new Binding(drawingRefresh.RequestUpdateCommandPath) { Source = drawingRefresh.SourceObject });

            return control;
        }

        private BBImageButton BuildProjectInviteControl(StudioProjectInviteDynamicPropertiesToolbarComponent component)
        {
            // FindResource throws if the key is not present in application resources. If the
            // resource exists but is not a DrawingBrush, the `as` cast leaves Image null.
            var inviteControl = new BBImageButton { ToolTip = component.ToolTipText, Image = Application.Current.FindResource(CoreLoc.Const.StrStudioUserInviteImage) as DrawingBrush };
            inviteControl.SetBinding(ButtonBase.CommandProperty, new Binding(component.InviteCommandPath) { Source = component.SourceObject });
            return inviteControl;
        }

        private ComboBox BuildFlagDirectionControl(FlagDirectionDynamicPropertiesToolbarComponent component)
        {
            // ItemsSource is assigned directly, so the combo box shows the list as it is at build
            // time, or follows it only if the list itself raises collection change notifications.
            ComboBox comboBox = new ComboBox
            {
                ItemsSource = component.ItemsSource,
                ToolTip = component.ToolTipText
            };
            // The converter receives the same ItemsSource the combo box displays. It maps between
            // the source's FlagDirectionEnu value and the matching item in that list. The binding
            // is TwoWay, so picking an item writes the converted value back to BindingPath.
            comboBox.SetBinding(Selector.SelectedItemProperty, new Binding(component.BindingPath)
            {
                Source = component.SourceObject,
                Mode = BindingMode.TwoWay,
                Converter = new DropDownItemConverter<FlagDirectionEnu>(component.ItemsSource)
            });
            // isEntitled is left at its default of true, so only CanEditPath and the
            // session/temporary flags decide enablement.
            comboBox.SetBinding(UIElement.IsEnabledProperty, this.BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            comboBox.SetValue(AutomationProperties.AutomationIdProperty, "flagDirection");
            return comboBox;
        }

        /// <summary>
        /// Combines the component's enabled path with _editTextManager.ActiveEditor. The enabled
        /// state is therefore re-evaluated whenever the active text editor changes, not only when
        /// the source property changes. The converter receives the values in this order: [enabled
        /// value, ActiveEditor].
        /// </summary>
        private BindingBase BuildAutoSizeIsEnabledMultiBinding(string isEnabledPath, object isEnabledSource, bool isEntitled = true)
        {
            bool isTempAnnotation = this.IsTempAnnotaiton(isEnabledSource);
            // The document type is read from the currently active document at build time. A
            // control built for one document keeps this flag even if the active document later
            // changes.
            var isStudioSessionDocument = this._revuContext.ActiveDocumentContextModel.DocumentModel is IStudioSessionDocumentModel;

            return new MultiBinding
            {
                Converter = new IsAutoSizeEnabledConverter(isEntitled, isStudioSessionDocument, isTempAnnotation),
                Bindings =
                {
                    new Binding (isEnabledPath) { Source = isEnabledSource },
                    new Binding (nameof(this._editTextManager.ActiveEditor)) { Source = this._editTextManager },
                }
            };
        }

        /// <summary>
        /// Returns a single Binding, not a MultiBinding, so enablement reacts only to changes on
        /// isEnabledPath. The entitlement, session and temporary flags are baked into the
        /// converter.
        /// </summary>
        private BindingBase BuildIsEnabledMultiBinding(string isEnabledPath, object isEnabledSource, bool isEntitled = true)
        {
            bool isTempAnnotation = this.IsTempAnnotaiton(isEnabledSource);
            var isStudioSessionDocument = this._revuContext.ActiveDocumentContextModel.DocumentModel is IStudioSessionDocumentModel;

            return new Binding(isEnabledPath)
            {
                Source = isEnabledSource,
                Converter = new IsToolbarEnabledConverter(isEntitled, isStudioSessionDocument, isTempAnnotation)
            };
        }

        /// <summary>
        /// Both values come from the same source, in this order: [enabled value, slope value].
        /// Unlike the other helpers, the converter takes no entitlement flag.
        /// </summary>
        private BindingBase BuildAreaMeasurementMultiBinding(string slopePath, string isEnabledPath, object isEnabledSource)
        {
            bool isTempAnnotation = this.IsTempAnnotaiton(isEnabledSource);
            var isStudioSessionDocument = this._revuContext.ActiveDocumentContextModel.DocumentModel is IStudioSessionDocumentModel;

            return new MultiBinding
            {
                Converter = new IsSegmentEnabledConverter(isStudioSessionDocument, isTempAnnotation),
                Bindings =
                {
                    new Binding (isEnabledPath) { Source = isEnabledSource},
                    new Binding (slopePath) { Source = isEnabledSource},
                }
            };
        }

        /// <summary>
        /// The auto-size value is read from its own source first and the can-edit value from
        /// isEnabledSource second. The temporary-annotation check uses isEnabledSource only, not
        /// isAutoSizeSource.
        /// </summary>
        private BindingBase BuildAutoFontSizeDependentIsEnabledMultiBinding(string isAutoSizePath, object isAutoSizeSource, string isEnabledPath, object isEnabledSource, bool isEntitled = true)
        {
            var isTempAnnotation = this.IsTempAnnotaiton(isEnabledSource);
            var isStudioSessionDocument = this._revuContext.ActiveDocumentContextModel.DocumentModel is IStudioSessionDocumentModel;

            return new MultiBinding
            {
                Converter = new IsToolBarFontSizeEnabledConverter(isEntitled, isStudioSessionDocument, isTempAnnotation),
                Bindings =
                {
                    new Binding (isAutoSizePath) { Source = isAutoSizeSource },
                    new Binding (isEnabledPath) { Source = isEnabledSource },
                }
            };
        }

        /// <summary>
        /// Returns true when the source, or the annotation it stands for, is in
        /// _revuContext.TempAnnotationsCollection. For multi-select and security view models, only
        /// FirstAnnotation is tested. For example, a selection of three annotations where only the
        /// second is temporary yields false. Any other source type yields false.
        /// </summary>
        private bool IsTempAnnotaiton(object source)
        {
            bool isTempAnnotation = false;

            if (source is IAnnotationModel annotation)
            {
                isTempAnnotation = this._revuContext.TempAnnotationsCollection.Contains(annotation);
            }
            else if (source is IMultiSelectViewModel multiSelectAnnotation)
            {
                isTempAnnotation = this._revuContext.TempAnnotationsCollection.Contains(multiSelectAnnotation.FirstAnnotation);
            }
            else if (source is SecurityViewModel securityViewModel)
            {
                isTempAnnotation = this._revuContext.TempAnnotationsCollection.Contains(securityViewModel.FirstAnnotation);
            }

            return isTempAnnotation;
        }

        /// <summary>
        /// The command is assigned directly, not bound, so it is the component's AutoSizeCommand
        /// instance at build time. The button image is looked up by resource key and, like the
        /// invite button, is null if the resource is not a DrawingBrush.
        /// </summary>
        private BBImageButton BuildAutoSizeTextBoxControl(AutoSizeTextBoxDynamicPropertiesToolbarComponent component)
        {
            BBImageButton textBoxControl = new BBImageButton();
            textBoxControl.Command = component.AutoSizeCommand;
            textBoxControl.Image = Application.Current.FindResource("AutoSizeTextBoxImage") as DrawingBrush;
            textBoxControl.Background = Brushes.Transparent;
            textBoxControl.ToolTip = component.ToolTipText;
            // A non-null IsAutoSizePath selects the two-value binding that also watches the
            // auto-size state. Otherwise only CanEditPath drives enablement.
            if (component.IsAutoSizePath != null)
            {
                // The entitlement check for "Collaboration.MarkupProperties" runs once here, and
                // its result is fixed in the converter. The else branch passes no entitlement, so
                // it defaults to true.
                textBoxControl.SetBinding(UIElement.IsEnabledProperty, this.BuildAutoFontSizeDependentIsEnabledMultiBinding(component.IsAutoSizePath, component.AutoSizeSource, component.CanEditPath, component.SourceObject, _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));
            }
            else
            {
                textBoxControl.SetBinding(UIElement.IsEnabledProperty, this.BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
            }

            // "autoSizeTextBox" is the automation id used to locate this button.
            textBoxControl.SetValue(AutomationProperties.AutomationIdProperty, "autoSizeTextBox");
            return textBoxControl;
        }
    }
}
