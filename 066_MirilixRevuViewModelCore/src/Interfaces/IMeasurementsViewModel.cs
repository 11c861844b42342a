using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// The interface for the measurements view model.
  /// </summary>
  public interface IMeasurementsViewModel : INotifyPropertyChanged, ITestableViewModel
  {
    /// <summary>
    /// Command that applys the active scale to the page range.
    /// </summary>
    ICommand ApplyToPageRange { get; }

    /// <summary>
    /// Command that calibrates the page X scale.
    /// </summary>
    ICommand CalibratePageXScale { get; }

    /// <summary>
    /// Command that calibrates the page Y scale.
    /// </summary>
    ICommand CalibratePageYScale { get; }

    /// <summary>
    /// Command that calibrates the viewport X scale.
    /// </summary>
    ICommand CalibrateViewportXScale { get; }

    /// <summary>
    /// Command that calibrates the viewport Y scale.
    /// </summary>
    ICommand CalibrateViewportYScale { get; }

    /// <summary>
    /// The page scale options.
    /// </summary>
    IScaleSource PageScaleSource { get; }

    /// <summary>
    /// Page precision options.
    /// </summary>
    List<APrecision> PagePrecisionList { get; }

    /// <summary>
    /// The current page precision.
    /// </summary>
    APrecision PagePrecision { get; }

    /// <summary>
    /// Whether to seperate the X and Y scales on the page.
    /// </summary>
    bool PageSeparateScale { get; set; }

    /// <summary>
    /// The possible base measure unit types.
    /// </summary>
    IEnumerable<MeasureUnit> BaseMeasureUnits { get; }

    /// <summary>
    /// The possible measure unit types to display for the annotation.
    /// </summary>
    IEnumerable<MeasureUnit> TargetMeasureUnits { get; }

    /// <summary>
    /// The target measure unit type to display for the slope annotation and no page scale.
    /// </summary>
    MeasureUnit RiseDropUnit { get; }

    /// <summary>
    /// Whether there is an active document.
    /// </summary>
    bool ActiveDocumentExists { get; }

    /// <summary>
    /// Whether the user can begin a measurement tool.
    /// </summary>
    bool CanMeasure { get; }

    /// <summary>
    /// Whether the user can edit viewports.
    /// </summary>
    bool CanEditViewports { get; }

    /// <summary>
    /// Whether the user can edit the active viewport.
    /// </summary>
    bool CanEditActiveViewport { get; }

    /// <summary>
    /// Whether the user can edit the scale of the page.
    /// </summary>
    bool CanEditScale { get; }

    /// <summary>
    /// Whether the user can edit the precision.
    /// </summary>
    bool CanEditPrecision { get; }

    /// <summary>
    /// Whether the user can apply the scale to a page range.
    /// </summary>
    bool CanApplyToPageRange { get; }

    /// <summary>
    /// Whether the user can add a measurement subject.
    /// </summary>
    bool CanEditSubject { get; }

    /// <summary>
    /// Whether the user can add a measurement label.
    /// </summary>
    bool CanEditLabel { get; }

    /// <summary>
    /// Whether the user can edit the depth.
    /// </summary>
    bool CanEditDepth { get; }

    /// <summary>
    /// Whether the user can edit the slope.
    /// </summary>
    bool CanEditSlope { get; }

    /// <summary>
    /// Whether the user can edit the length unit.
    /// </summary>
    bool CanEditLengthUnit { get; }

    /// <summary>
    /// Whether the user can edit the area unit.
    /// </summary>
    bool CanEditAreaUnit { get; }

    /// <summary>
    /// Whether the user can edit the volume unit.
    /// </summary>
    bool CanEditVolumeUnit { get; }

    /// <summary>
    /// Whether the user can edit the width and height.
    /// </summary>
    bool CanEditWidthAndHeight { get; }

    /// <summary>
    /// Whether the user can edit the rise and drop.
    /// </summary>
    bool CanEditRiseDrop { get; }

    /// <summary>
    /// Whether the user can show the captions on a measurement.
    /// </summary>
    bool CanShowCaptions { get; }

    /// <summary>
    /// Whether the user can show the segments on a measurement.
    /// </summary>
    bool CanShowSegments { get; }

    /// <summary>
    /// Whether the user can show the centroid on a measurement.
    /// </summary>
    bool CanShowCentroid { get; }

    /// <summary>
    /// Whether the user can edit a viewport scale.
    /// </summary>
    bool CanEditViewportScale { get; }

    /// <summary>
    /// Whether the user can recalculate measurement on a page.
    /// </summary>
    bool CanRecalculatePage { get; }

    /// <summary>
    /// Whether the user can recalculate measurement on a viewport.
    /// </summary>
    bool CanRecalculateViewport { get; }

    /// <summary>
    /// Command that begins a linear measurement interaction.
    /// </summary>
    ICommand BeginLengthInteraction { get; }

    /// <summary>
    /// Command that begins a polylength measurement interaction.
    /// </summary>
    ICommand BeginPolylengthInteraction { get; }

    /// <summary>
    /// Command that begins a perimeter measurement interaction.
    /// </summary>
    ICommand BeginPerimeterInteraction { get; }

    /// <summary>
    /// Command that begins an area measurement interaction.
    /// </summary>
    ICommand BeginAreaInteraction { get; }

    /// <summary>
    /// Command that begins a diameter measurement interaction.
    /// </summary>
    ICommand BeginDiameterInteraction { get; }

    /// <summary>
    /// Command that begins an angle measurement interaction.
    /// </summary>
    ICommand BeginAngleInteraction { get; }

    /// <summary>
    /// Command that begins a center radius measurement interaction.
    /// </summary>
    ICommand BeginCenterRadiusInteraction { get; }

    /// <summary>
    /// Command that begins a three point radius measurement interaction.
    /// </summary>
    ICommand BeginThreePointRadiusInteraction { get; }

    /// <summary>
    /// Command that begins a volume measurement interaction.
    /// </summary>
    ICommand BeginVolumeInteraction { get; }

    /// <summary>
    /// Command that begins a count measurement interaction.
    /// </summary>
    ICommand BeginCountInteraction { get; }

    /// <summary>
    /// Command that begins a polygon cutout measurement interaction.
    /// </summary>
    ICommand BeginPolygonCutoutInteraction { get; }

    /// <summary>
    /// Command that begins an ellipse cutout measurement interaction.
    /// </summary>
    ICommand BeginEllipseCutoutInteraction { get; }

    /// <summary>
    /// Command that begins a dynamic fill measurement interaction.
    /// </summary>
    ICommand BeginDynamicFillInteraction { get; }

    /// <summary>
    /// The abbreviated string for the page range to display.
    /// </summary>
    /// <example>1,4,6-8,23-25,27,30</example>
    string PageLabel { get; }

    /// <summary>
    /// The active page viewports.
    /// </summary>
    IViewportsCollection Viewports { get; }

    /// <summary>
    /// The currently selected viewport, whether from the combo box or from a measurment annotation.
    /// </summary>
    IViewportModel SelectedViewport { get; set; }

    /// <summary>
    /// Whether to seperate the scale's X and Y values for the viewport.
    /// </summary>
    bool ViewportSeparateScale { get; set; }

    /// <summary>
    /// The viewpor scale's X value.
    /// </summary>
    Scale ViewportXScale { get; set; }

    /// <summary>
    /// The viewpor scale's Y value.
    /// </summary>
    Scale ViewportYScale { get; set; }

    /// <summary>
    /// The current precision for the viewport.
    /// </summary>
    APrecision ViewportPrecision { get; set; }

    /// <summary>
    /// The precision options for the viewport.
    /// </summary>
    List<APrecision> ViewportPrecisionList { get; }

    /// <summary>
    /// Adds a viewport.
    /// </summary>
    ICommand AddViewport { get; }

    /// <summary>
    /// Clears viewports from the active page.
    /// </summary>
    ICommand ClearViewportsFromPage { get; }

    /// <summary>
    /// Clears viewports from the document.
    /// </summary>
    ICommand ClearViewportsFromDocument { get; }

    /// <summary>
    /// Deletes the selected viewport.
    /// </summary>
    ICommand DeleteViewport { get; }

    /// <summary>
    /// Renames the selected viewport.
    /// </summary>
    ICommand RenameViewport { get; }

    /// <summary>
    /// Opens the edit scale dialog for the viewport.
    /// </summary>
    ICommand EditViewportScale { get; }

    /// <summary>
    /// The currently selected measurement properties.
    /// </summary>
    ActiveAnnotationsMeasurementProperties MeasurementProperties { get; }

    /// <summary>
    /// The subject of the measurement.
    /// </summary>
    string Subject { get; set; }

    /// <summary>
    /// The label of the measurement.
    /// </summary>
    string Label { get; set; }

    /// <summary>
    /// The depth of the measurement.
    /// </summary>
    float? Depth { get; set; }

    /// <summary>
    /// The width of the measurement.
    /// </summary>
    float? Width { get; set; }

    /// <summary>
    /// The height of the measurement.
    /// </summary>
    float? Height { get; set; }

    /// <summary>
    /// The unit type for the width and height.
    /// </summary>
    MeasureUnit WidthAndHeightUnit { get; }

    /// <summary>
    /// The slope of the measurement.
    /// </summary>
    float? Slope { get; set; }

    /// <summary>
    /// The pitch run of the measurement.
    /// </summary>
    float? PitchRun { get; set; }

    /// <summary>
    /// The rise and drop of the measurement.
    /// </summary>
    float? RiseDrop { get; set; }

    /// <summary>
    /// The slope type.
    /// </summary>
    DropDownItem<SlopeTypeEnum> SlopeType { get; set; }

    /// <summary>
    /// The unit type of the length.
    /// </summary>
    MeasureUnit LengthUnit { get; set; }

    /// <summary>
    /// The unit type of the area.
    /// </summary>
    MeasureUnit AreaUnit { get; set; }

    /// <summary>
    /// The unit type of the volume.
    /// </summary>
    MeasureUnit VolumeUnit { get; set; }

    /// <summary>
    /// The unit type of the depth.
    /// </summary>
    MeasureUnit DepthUnit { get; set; }

    /// <summary>
    /// The possible unit types for length.
    /// </summary>
    List<MeasureUnit> LengthUnits { get; }

    /// <summary>
    /// The possible unit types for area.
    /// </summary>
    List<MeasureUnit> AreaUnits { get; }

    /// <summary>
    /// The possible unit types for volume.
    /// </summary>
    List<MeasureUnit> VolumeUnits { get; }

    /// <summary>
    /// The possible unit types for depth.
    /// </summary>
    List<MeasureUnit> DepthUnits { get; }

    /// <summary>
    /// The possible slope types.
    /// </summary>
    List<DropDownItem<SlopeTypeEnum>> SlopeTypes { get; }

    /// <summary>
    /// The precision of the annotation.
    /// </summary>
    APrecision AnnotationPrecision { get; }

    /// <summary>
    /// Whether the segments are being displayed.
    /// </summary>
    bool SegmentsDisplayed { get; set; }

    /// <summary>
    /// Whether the segments are aligned.
    /// </summary>
    bool SegmentsAlignedToSegment { get; }

    /// <summary>
    /// Whether the centroid is shown.
    /// </summary>
    bool CentroidsDisplayed { get; }

    /// <summary>
    /// Command that shows the segments.
    /// </summary>
    ICommand ShowSegmentsCommand { get; }

    /// <summary>
    /// Command that aligns the measurement to a segment.
    /// </summary>
    ICommand AlignToSegmentCommand { get; }

    /// <summary>
    /// Command that aligns the measurement horizontally.
    /// </summary>
    ICommand AlignHorizontallyCommand { get; }

    /// <summary>
    /// The Component used for displaying the caption dialog in the dynamic properties toolbar.
    /// </summary>
    CaptionFlyoutDynamicPropertiesToolbarComponent CaptionFlyoutComponent { get; }

    /// <summary>
    /// Command that shows the centroid.
    /// </summary>
    ICommand ShowCentroidCommand { get; }

    /// <summary>
    /// Command that recalculates the the measurement for all pages in the scope.
    /// </summary>
    IBBCommand RecalculateAnnotations { get; }

    /// <summary>
    /// Command that recalculates the the measurement for the viewport in the scope.
    /// </summary>
    IBBCommand RecalculateViewportAnnotations { get; }

    /// <summary>
    /// Whether the measurement tools appear.
    /// </summary>
    bool ShowMeasurementTools { get; set; }

    /// <summary>
    /// Whether annotations are being created.
    /// </summary>
    bool MakeAnnotations { get; set; }

    /// <summary>
    /// Whether to snap orthogonally.
    /// </summary>
    bool SnapOrthogonal { get; set; }

    /// <summary>
    /// Snaps the measurement to content.
    /// </summary>
    bool SnapToContent { get; set; }

    /// <summary>
    /// Whether the snap to content checkbox is editable.
    /// </summary>
    bool SnapToContentEditable { get; }

    /// <summary>
    /// Whether viewports are being highlighted.
    /// </summary>
    bool HighlightViewports { get; set; }

    /// <summary>
    /// Whether to use the embedded scale.
    /// </summary>
    bool UseEmbeddedScale { get; }

    /// <summary>
    /// Whether the document is a session document.
    /// </summary>
    bool IsSessionDocument { get; }

    /// <summary>
    /// The header title text for the properties section of the toolbar
    /// </summary>
    string PropertiesSectionTitle { get; }
  }
}
