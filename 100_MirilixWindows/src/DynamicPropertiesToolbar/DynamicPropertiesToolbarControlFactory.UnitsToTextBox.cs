/*
 * Builds the WPF controls for several dynamic properties toolbar components, along with the
 * bindings that decide whether they are enabled. Each Build method creates a control and binds its
 * dependency properties to the component's SourceObject. The binding paths are either strings the
 * component supplies or names taken from the component's own properties. Most methods also set an
 * automation ID before returning the control. The four binding helpers share one step: each reads
 * _revuContext when the binding is built to find out whether the source is a temporary annotation
 * and whether the active document is a studio session, then passes both flags to a converter
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Entitlement.Models;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Support;
using Mirilix.Windows.UI.WPF.Controls;
using BBDBrushes = Mirilix.Windows.DynamicPropertiesToolbar.DynamicPropertiesToolBarBrushes;
using System.Windows.Automation;
using Mirilix.Core.Localization;
using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
using System;
using Mirilix.Core.Brand;
using IDynamicPropertiesToolbarControlFactory = Mirilix.Windows.DynamicPropertiesToolbar.IDynamicPropertiesToolbarControlFactory;
using LocLib = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
	public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
	{
		/// <summary>
		/// Builds a popup headed with the translated "Units" string, holding a MeasureUnitsControl.
		/// The unit choice lists are the lists held in MeasureUnitHelper. Every value, unit,
		/// visibility and enabled flag is bound by name against the component's SourceObject.
		/// </summary>
		private PopupButton BuildMeasureUnitsControl(MeasureUnitsDynamicPropertiesToolbarComponent measureUnit)
		{
			var measureUnitsShortPopup = new PopupButton { Header = LocLib.Translated.StrUnits };
			var measureUnitsControl = new MeasureUnitsControl();
			measureUnitsControl.DataContext = measureUnit.SourceObject;
			measureUnitsControl.LengthMeasureUnitsSource = MeasureUnitHelper.TargetMeasureUnits;
			measureUnitsControl.SlopeTypeSource = measureUnit.SlopeTypesDataSource;
			// Paths come from nameof on the component's own properties but are resolved against
			// SourceObject. SourceObject must therefore expose properties with the same names, or
			// the binding fails quietly at run time. Precision is one-way, so the control shows it
			// but never writes it back.
			measureUnitsControl.SetBinding(MeasureUnitsControl.PrecisionValueProperty, new Binding(nameof(measureUnit.Precision)) { Source = measureUnit.SourceObject, Mode = BindingMode.OneWay });
			// The two-way unit and value bindings write the user's choice straight back to
			// SourceObject.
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
			// RiseDropUnit is one-way, like WidthAndHeightUnit below: the control displays the
			// unit, but the source decides it.
			measureUnitsControl.SetBinding(MeasureUnitsControl.RiseDropUnitProperty, new Binding(nameof(measureUnit.RiseDropUnit)) { Source = measureUnit.SourceObject, Mode = BindingMode.OneWay });
			// The converter gets the same SlopeTypesDataSource that the control received as
			// SlopeTypeSource. This maps the selected item and the SlopeTypeEnum value against one
			// list. Changing one of the two without the other breaks that mapping.
			measureUnitsControl.SetBinding(MeasureUnitsControl.SelectedSlopeTypeProperty, new Binding(nameof(measureUnit.SlopeType)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay, Converter = new DropDownItemConverter<SlopeTypeEnum>(measureUnit.SlopeTypesDataSource) });
			measureUnitsControl.SetBinding(MeasureUnitsControl.WidthValueProperty, new Binding(nameof(measureUnit.Width)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });
			measureUnitsControl.SetBinding(MeasureUnitsControl.HeightValueProperty, new Binding(nameof(measureUnit.Height)) { Source = measureUnit.SourceObject, Mode = BindingMode.TwoWay });
			measureUnitsControl.SetBinding(MeasureUnitsControl.WidthAndHeightUnitProperty, new Binding(nameof(measureUnit.WidthAndHeightUnit)) { Source = measureUnit.SourceObject, Mode = BindingMode.OneWay });


			// A single BooleanToVisibilityConverter is shared by every visibility binding below.
			// It maps true to Visible and false to Collapsed.
			var converter = new BooleanToVisibilityConverter();
			// nameof yields only the last identifier, so this path becomes
			// "MeasurementProperties.LengthVisible", which WPF resolves step by step from
			// SourceObject. No Mode is set here, so each of these bindings uses the default mode
			// of its target property.
			measureUnitsControl.SetBinding(MeasureUnitsControl.LengthVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.LengthVisible)) { Source = measureUnit.SourceObject, Converter = converter });
			measureUnitsControl.SetBinding(MeasureUnitsControl.AreaVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.AreaVisible)) { Source = measureUnit.SourceObject, Converter = converter });
			measureUnitsControl.SetBinding(MeasureUnitsControl.VolumeVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.VolumeVisible)) { Source = measureUnit.SourceObject, Converter = converter });
			measureUnitsControl.SetBinding(MeasureUnitsControl.DepthVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.DepthVisible)) { Source = measureUnit.SourceObject, Converter = converter });
			measureUnitsControl.SetBinding(MeasureUnitsControl.RiseDropVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.RiseDropVisible)) { Source = measureUnit.SourceObject, Converter = converter });
			measureUnitsControl.SetBinding(MeasureUnitsControl.SlopeVisibilityProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.SlopeVisible)) { Source = measureUnit.SourceObject, Converter = converter });
			// Width and height visibility reads ShowWidthAndHeight directly on SourceObject, not a
			// flag under MeasurementProperties.
			measureUnitsControl.SetBinding(MeasureUnitsControl.WidthHeightVisibilityProperty, new Binding(nameof(measureUnit.ShowWidthAndHeight)) { Source = measureUnit.SourceObject, Converter = converter });

			// These bindings have no converter, so each Editable value reaches its Enabled
			// property unchanged.
			measureUnitsControl.SetBinding(MeasureUnitsControl.LengthEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.LengthEditable)) { Source = measureUnit.SourceObject });
			measureUnitsControl.SetBinding(MeasureUnitsControl.AreaEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.AreaEditable)) { Source = measureUnit.SourceObject });
			measureUnitsControl.SetBinding(MeasureUnitsControl.VolumeEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.VolumeEditable)) { Source = measureUnit.SourceObject });
			measureUnitsControl.SetBinding(MeasureUnitsControl.DepthEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.DepthEditable)) { Source = measureUnit.SourceObject });
			measureUnitsControl.SetBinding(MeasureUnitsControl.RiseDropEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.RiseDropEditable)) { Source = measureUnit.SourceObject });
			measureUnitsControl.SetBinding(MeasureUnitsControl.SlopeEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.SlopeEditable)) { Source = measureUnit.SourceObject });
			measureUnitsControl.SetBinding(MeasureUnitsControl.WidthHeightEnabledProperty, new Binding(nameof(measureUnit.MeasurementProperties) + "." + nameof(measureUnit.MeasurementProperties.HeightEditable)) { Source = measureUnit.SourceObject });

			measureUnitsShortPopup.PopupContent = measureUnitsControl;
			// Gives UI automation the fixed identifier "units" to locate this popup.
			measureUnitsShortPopup.SetValue(AutomationProperties.AutomationIdProperty, "units");
			return measureUnitsShortPopup;
		}

		/// <summary>
		/// Reuses the subject, label and layer popup, then sets from the component's HasLabel
		/// whether its label part is shown.
		/// </summary>
		private ImagePopupButton BuildGroupInfoComponent(GroupInfoDynamicPropertiesToolbarComponent component)
		{
			// The following step relies on the returned popup's PopupContent being a
			// SubjectLabelLayerControl.
			var groupInfoButton = BuildSubjectLabelLayerControl(component);

			(groupInfoButton.PopupContent as SubjectLabelLayerControl).ShowLabel = component.HasLabel;
			groupInfoButton.SetValue(AutomationProperties.AutomationIdProperty, "groupInfo");
			return groupInfoButton;
		}

		/// <summary>
		/// The activity list's items and its clear command are bound through path strings the
		/// component supplies, not through fixed property names.
		/// </summary>
		private StudioProjectActivityControl BuildProjectActivityControl(StudioProjectActivityDynamicPropertiesToolbarComponent component)
		{
			var projectActivityControl = new StudioProjectActivityControl();
			projectActivityControl.SetBinding(StudioProjectActivityControl.ItemsSourceProperty, new Binding(component.BindingPath) { Source = component.SourceObject });
			projectActivityControl.SetBinding(StudioProjectActivityControl.ClearActivitiesCommandProperty, new Binding(component.ClearActivitiesCommandPath) { Source = component.SourceObject });
			projectActivityControl.SetValue(AutomationProperties.AutomationIdProperty, "studioProjectActivity");

			return projectActivityControl;
		}

		private RefreshButtonControl BuildRefreshButtonControl(RefreshButtonDynamicPropertiesToolbarComponent drawingRefresh)
		{
			var refreshButton = new RefreshButtonControl();
			// Updating state, pending updates and the update command are all read from
			// SourceObject through paths the component provides.
			refreshButton.SetBinding(RefreshButtonControl.IsUpdatingProperty, new Binding(drawingRefresh.IsUpdatingPath) { Source = drawingRefresh.SourceObject });
			refreshButton.SetBinding(RefreshButtonControl.HasUpdatesProperty, new Binding(drawingRefresh.HasUpdatesPath) { Source = drawingRefresh.SourceObject });
			refreshButton.SetBinding(RefreshButtonControl.RequestUpdateCommandProperty, new Binding(drawingRefresh.RequestUpdateCommandPath) { Source = drawingRefresh.SourceObject });

			return refreshButton;
		}

		private BBImageButton BuildProjectInviteControl(StudioProjectInviteDynamicPropertiesToolbarComponent component)
		{
			// The image is looked up in application resources by a key from LocLib.Const.
			// FindResource throws if the key is missing, and the as-cast yields null if the
			// resource is not a DrawingBrush.
			var projectInviteButton = new BBImageButton
			{
				ToolTip = component.ToolTipText,
				Image = Application.Current.FindResource(LocLib.Const.StrStudioUserInviteImage) as DrawingBrush
			};

			// Only the command is bound, so the button's enabled state follows the command's
			// CanExecute, as with any WPF button.
			projectInviteButton.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new Binding(component.InviteCommandPath) { Source = component.SourceObject });
			return projectInviteButton;
		}

		private Button BuildButtonControl(ButtonDynamicPropertiesToolbarComponent component)
		{
			// Tag passes the component's Tag through to the button unchanged.
			var bbButton = new Button
			{
				ToolTip = component.ToolTipText,
				Content = component.DisplayText,
				Tag = component.Tag
			};
			bbButton.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new Binding(component.BindingPath) { Source = component.SourceObject });
			return bbButton;
		}

		private ComboBox BuildFlagDirectionControl(FlagDirectionDynamicPropertiesToolbarComponent component)
		{
			var flagComboBox = new ComboBox
			{
				ItemsSource = component.ItemsSource,
				ToolTip = component.ToolTipText
			};

			// SelectedItem is two-way and is converted against the same ItemsSource the combo box
			// displays. This maps FlagDirectionEnu values onto entries of that list.
			flagComboBox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty,
									new Binding(component.BindingPath)
									{
										Source = component.SourceObject,
										Mode = BindingMode.TwoWay,
										Converter = new DropDownItemConverter<FlagDirectionEnu>(component.ItemsSource)
									});
			// Enabled state follows CanEditPath, combined inside the converter with the temp
			// annotation and studio session flags.
			flagComboBox.SetBinding(UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
			flagComboBox.SetValue(AutomationProperties.AutomationIdProperty, "flagDirection");
			return flagComboBox;
		}

		/// <summary>
		/// Builds the auto-size enabled state as a MultiBinding. The converter receives the value
		/// at isEnabledPath first and _editTextManager.ActiveEditor second, in the order of
		/// Bindings, plus isEntitled and the two flags computed below.
		/// </summary>
		private BindingBase BuildAutoSizeIsEnabledMultiBinding(string isEnabledPath, object isEnabledSource, bool isEntitled = true)
		{
			bool isTempAnnotation = IsTempAnnotaiton(isEnabledSource);
			// Both flags are computed once, when the binding is built, and fixed in the converter,
			// so a later change of active document or temp collection is not seen. The is-test
			// gives false when DocumentModel is null.
			bool isStudioSessionActive = _revuContext.ActiveDocumentContextModel.DocumentModel is IStudioSessionDocumentModel;
			return new MultiBinding
			{
				Converter = new IsAutoSizeEnabledConverter(isEntitled, isStudioSessionActive, isTempAnnotation),
				Bindings =
				{
					new Binding(isEnabledPath) { Source = isEnabledSource },
					new Binding(nameof(_editTextManager.ActiveEditor)) {Source = _editTextManager},
				},
			};
		}

		/// <summary>
		/// Returns a single Binding, so only the value at isEnabledPath re-triggers the converter.
		/// isEntitled defaults to true when callers omit it.
		/// </summary>
		private BindingBase BuildIsEnabledMultiBinding(string isEnabledPath, object isEnabledSource, bool isEntitled = true)
		{
			bool isTempAnnotation = IsTempAnnotaiton(isEnabledSource);
			bool isStudioSessionActive = _revuContext.ActiveDocumentContextModel.DocumentModel is IStudioSessionDocumentModel;
			return new Binding(isEnabledPath)
			{
				Source = isEnabledSource,
				Converter = new IsToolbarEnabledConverter(isEntitled, isStudioSessionActive, isTempAnnotation),
			};
		}

		/// <summary>
		/// Combines the editable value and the slope value from one source object.
		/// IsSegmentEnabledConverter receives them in that order and takes no entitlement flag.
		/// </summary>
		private BindingBase BuildAreaMeasurementMultiBinding(string slopePath, string isEnabledPath, object isEnabledSource)
		{
			bool isTempAnnotation = IsTempAnnotaiton(isEnabledSource);
			bool isStudioSessionActive = _revuContext.ActiveDocumentContextModel.DocumentModel is IStudioSessionDocumentModel;
			return new MultiBinding
			{
				Converter = new IsSegmentEnabledConverter(isStudioSessionActive, isTempAnnotation),

				Bindings =
				{
					new Binding(isEnabledPath) { Source = isEnabledSource },
					new Binding(slopePath) { Source = isEnabledSource },
				},
			};
		}

		/// <summary>
		/// The auto-size value may come from a different object than the editable value. The
		/// converter receives the auto-size value first and the editable value second.
		/// </summary>
		private BindingBase BuildAutoFontSizeDependentIsEnabledMultiBinding(string isAutoSizePath, object isAutoSizeSource, string isEnabledPath, object isEnabledSource, bool isEntitled = true)
		{
			bool isTempAnnotation = IsTempAnnotaiton(isEnabledSource);
			bool isStudioSessionActive = _revuContext.ActiveDocumentContextModel.DocumentModel is IStudioSessionDocumentModel;
			return new MultiBinding
			{
				Converter = new IsToolBarFontSizeEnabledConverter(isEntitled, isStudioSessionActive, isTempAnnotation),

				Bindings =
				{
					new Binding(isAutoSizePath) { Source = isAutoSizeSource },
					new Binding(isEnabledPath) { Source = isEnabledSource },
				},
			};
		}

		/// <summary>
		/// Decides whether the source is held in _revuContext.TempAnnotationsCollection. A single
		/// annotation model is looked up directly, while the two multi-select view models are
		/// judged only by their FirstAnnotation. Any other source type, including null, gives
		/// false.
		/// </summary>
		private bool IsTempAnnotaiton(object source)
		{
			var isTempAnnotation = false;
			if (source is IAnnotationModel)
			{
				isTempAnnotation = _revuContext.TempAnnotationsCollection.Contains(source as IAnnotationModel);
			}
			else if (source is Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect.IMultiSelectViewModel)
			{
				isTempAnnotation = _revuContext.TempAnnotationsCollection.Contains((source as Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect.IMultiSelectViewModel).FirstAnnotation);
			}
			else if (source is Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect.SecurityViewModel)
			{
				isTempAnnotation = _revuContext.TempAnnotationsCollection.Contains((source as Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect.SecurityViewModel).FirstAnnotation);
			}
			return isTempAnnotation;
		}

		private BBImageButton BuildAutoSizeTextBoxControl(AutoSizeTextBoxDynamicPropertiesToolbarComponent component)
		{
			// Command is assigned directly rather than bound, so the button keeps the command
			// object the component had when the button was built.
			var button = new BBImageButton
			{
				Command = component.AutoSizeCommand,
				Image = Application.Current.FindResource("AutoSizeTextBoxImage") as DrawingBrush,
				Background = Brushes.Transparent,
				ToolTip = component.ToolTipText,
			};

			// When the component names an auto-size path, enabled state also depends on that value
			// and on the "Collaboration.MarkupProperties" entitlement. Otherwise it depends only
			// on CanEditPath, with the entitlement taken as true.
			if (component.IsAutoSizePath != null)
			{
				button.SetBinding(UIElement.IsEnabledProperty, BuildAutoFontSizeDependentIsEnabledMultiBinding(component.IsAutoSizePath, component.AutoSizeSource, component.CanEditPath, component.SourceObject,
					_entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties")));
			}
			else
			{
				button.SetBinding(UIElement.IsEnabledProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject));
			}
			// Gives UI automation the fixed identifier "autoSizeTextBox" for this button.
			button.SetValue(AutomationProperties.AutomationIdProperty, "autoSizeTextBox");

			return button;
		}
	}
}
