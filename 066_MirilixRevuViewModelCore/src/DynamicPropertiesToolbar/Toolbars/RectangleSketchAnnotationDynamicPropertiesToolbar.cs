/*
 * Builds the ordered list of property editors shown in the dynamic toolbar for a rectangle sketch
 * annotation. Every component binds to the same rectangle model through property-name paths and
 * checks its "IsEditable" property. Line, fill, hatch and font edits go through the transaction
 * manager of the batch source document. The list is first built in a fixed order, then up to two
 * components are added. Measure units are inserted in the middle when the rectangle has a length
 * unit, and measurement totals are appended at the end when the totals view model is not detached.
 * The finished list becomes Components.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System.Collections.Generic;

    using Components;

    using Layers;

    using DataSources;

    using global::Mirilix.Core.Localization;

    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using global::Mirilix.Revu.ViewModel.Core.Interfaces;
    using global::Mirilix.Revu.ViewModel.Core.Measurements.Captions;

    /// <summary>
    /// Dynamic properties toolbar for rectangle sketch annotations
    /// </summary>
    public class RectangleSketchAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rectangle">Rectangle Sketch</param>
        /// <param name="activeDocument">Active Document</param>
        /// <param name="batchManager">Batch Manager</param>
        /// <param name="batchSource">Batch Source</param>
        /// <param name="measurementTotals">Total Measurement</param>
        /// <param name="canAddToToolChest">[Flag] Indicates if the annotation can be added to a toolchest</param>
        /// <param name="canSelectLayer">[Flag] Indicates if the annotation can select a layer</param>
        public RectangleSketchAnnotationDynamicPropertiesToolbar(
            IAnnotationSketchRectangleModel rectangle,
            IDocumentModel activeDocument,
            IBatchDataManager batchManager,
            IDocumentModel batchSource,
            IMeasurementTotalsViewModel measurementTotals,
            bool canAddToToolChest,
            bool canSelectLayer
            )
        {
            // A mutable list is used instead of an array because the measure units component has
            // to be inserted at a fixed position after the base components are added. The order of
            // the Add calls below is the order shown in the toolbar.
            var components = new List<BaseDynamicPropertiesToolbarComponent>();

            // Position 0 is the layer and subject flyout. The layers data source and the new-layer
            // dialog are both built from the active document, while the style components below
            // commit edits through the batch source. Adding a new layer is turned off when the
            // active document is a studio session document. The tool chest and layer flags are
            // passed through unchanged.
            components.Add(
                new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(
                    rectangle,
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrFeatureRectangleSketchToScale,
                    layersDataSourceObject: new LayersDataSource(activeDocument),
                    createNewLayerDialogViewModel: new CreateNewLayerDialogViewModel(activeDocument, rectangle),
                    imageType: SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.RectangleSketchToScale,
                    // hardcoded bind paths
                    subjectPath: "Subject",
                    layerPath: "Layer",
                    layersDataSourcePath: "Items",
                    labelPath: "Label",
                    canAddToToolChest: canAddToToolChest,
                    canSelectLayer: canSelectLayer,
                    canAddNewLayer: !(activeDocument is IStudioSessionDocumentModel)
                )
            );

            // Position 1 combines line colour, style, opacity and weight in one component. Paths
            // built with nameof stay in step if those interface properties are renamed, but
            // "LineStyleOptions" and "IsEditable" are plain strings that a rename would not
            // update.
            components.Add(
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    sourceObject: rectangle,
                    canEditPath: "IsEditable",
                    colorPath: nameof(ILineColorable.LineColor),
                    lineStylePath: nameof(ILineStyleable.LineStyle),
                    lineStyleOptionsPath: "LineStyleOptions",
                    opacityPath: nameof(ILineOpacitable.LineOpacity),
                    lineThicknessPath: nameof(ILineWeightable.LineWeight),
                    transactionManager: batchSource.TransactionManager
                )
            );

            // Position 2 holds fill colour and opacity, bound to FillColor and FillOpacity and
            // committed through the batch source's transaction manager like the line settings.
            components.Add(
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    sourceObject: rectangle,
                    canEditPath: "IsEditable",
                    colorPath: nameof(IFillColorable.FillColor),
                    opacityPath: nameof(IFillOpacitable.FillOpacity),
                    transactionManager: batchSource.TransactionManager
                )
            );

            // Position 3 holds the hatch pattern with its colour and scale.
            components.Add(
                new HatchPatternDynamicPropertiesToolbarComponent(
                    sourceObject: rectangle,
                    bindingPath: nameof(IHatchPatternable.HatchPattern),
                    canEditPath: "IsEditable",
                    colorPath: nameof(IHatchPatternable.HatchColor),
                    scalePath: nameof(IHatchPatternable.HatchScale),
                    transactionManager: batchSource.TransactionManager
                )
            );

            // Position 4 is the highlight toggle, which takes no transaction manager, unlike the
            // style components before it.
            components.Add(
                new HighlightDynamicPropertiesToolbarComponent(
                    sourceObject: rectangle,
                    bindingPath: nameof(IHighlightable.Highlight),
                    canEditPath: "IsEditable"
                )
            );

            // Show segments
            components.Add(
                new ShowSegmentsDynamicPropertiesToolbarComponent(
                    subject: rectangle,
                    showSegmentsButtonBindingPath: nameof(IAnnotationSketchRectangleModel.ShowSegments),
                    isEditableBindingPath: "IsEditable",
                    slopePickerBindingPath: nameof(IAnnotationSketchRectangleModel.Slope)
                )
            );

            // Caption
            components.Add(
                new CaptionFlyoutDynamicPropertiesToolbarComponent(
                    sourceObject: rectangle,
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrShowCaption,
                    showCaptionPath: "ShowCaption",
                    captionOptionsDataSource: new CaptionOptionsDataSource(rectangle, batchManager, batchSource),
                    captionTypesPath: "CaptionOptions"
                )
            );

            // Font
            components.Add(
                new CompositeFontStyleDynamicPropertiesToolbarComponent(
                    sourceObject: rectangle,
                    canEditPath: "IsEditable",
                    selectedFontPath: $"{nameof(ITextStyleable.TextStyle)}.{nameof(ITextStyleModel.FontItem)}",
                    fontSizePath: $"{nameof(ITextStyleable.TextStyle)}.{nameof(ITextStyleModel.Size)}",
                    colorPath: $"{nameof(ITextStyleable.TextStyle)}.{nameof(ITextStyleModel.Color)}",
                    canEditSource: rectangle,
                    transactionManager: batchSource.TransactionManager,
                    isVisiblePath: new[] { "ShowCaption", nameof(IAnnotationSketchRectangleModel.ShowSegments) }
                )
            );

            // Position 8 before any insertion holds bold, italic, underline and strike-through.
            // Each path is composed as "TextStyle.<member>", for example "TextStyle.IsBold". The
            // two trailing strings are the same visibility paths given to the composite font
            // component, "ShowCaption" and "ShowSegments", so both font components depend on the
            // same pair of properties.
            components.Add(
                new SimpleFontStyleDynamicPropertiesToolbarComponent(
                    sourceObject: rectangle,
                    canEditPath: "IsEditable",
                    isBoldPath: $"{nameof(ITextStyleable.TextStyle)}.{nameof(ITextStyleModel.IsBold)}",
                    isItalicPath: $"{nameof(ITextStyleable.TextStyle)}.{nameof(ITextStyleModel.IsItalic)}",
                    isUnderlinedPath: $"{nameof(ITextStyleable.TextStyle)}.{nameof(ITextStyleModel.IsUnderline)}",
                    isStrikeThroughPath: $"{nameof(ITextStyleable.TextStyle)}.{nameof(ITextStyleModel.IsStrikeThrough)}",
                    canEditSource: rectangle,
                    "ShowCaption", nameof(IAnnotationSketchRectangleModel.ShowSegments)
                )
            );


            // The measure units component is added only when LengthUnit is set; with a null
            // LengthUnit the toolbar keeps its nine base components. Its view model receives the
            // rectangle twice: once as a one-element selection array and once as the last
            // argument. It also gets the batch manager and the active document.
            if (rectangle.LengthUnit != null)
            {
                // We only show measure units if the annotation's measure is based on a length unit
                // Calculate Data Component
                var measureUnits = new MeasureUnitsDynamicPropertiesToolbarComponent(
                    new MultiSelect.MeasureUnitsViewModel(
                        new IAnnotationSketchRectangleModel[] { rectangle },
                        batchManager,
                        activeDocument,
                        rectangle
                    ),
                    canEditPath: "IsEditable"
                );

                // At this point the list always holds exactly nine items, so index 6 is in range.
                // Positions 0 to 5 are layer, line style, fill style, hatch, highlight and show
                // segments. Inserting at 6 puts measure units right after show segments and moves
                // caption, composite font and simple font from 6, 7 and 8 to 7, 8 and 9.
                var index = 6;

                components.Insert(index, measureUnits);
            }


            // Totals are appended after the optional insert, so they end up last either way. With
            // totals shown the list ends with 10 or 11 items; with a detached totals view model it
            // has 9 or 10.
            if (!measurementTotals.IsDetached)
            {
                components.Add(
                    new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(
                        sourceObject: rectangle,
                        canEditPath: "IsEditable",
                        measureTotals: measurementTotals
                    )
                );
            }

            // Components exposes the same list object built above.
            Components = components;
        }

        /// <summary>
        /// Components to be displayed in the toolbar
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        
        /// <summary>
        /// Components to be displayed in the toolbar after the others and it can grow to fill space
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
