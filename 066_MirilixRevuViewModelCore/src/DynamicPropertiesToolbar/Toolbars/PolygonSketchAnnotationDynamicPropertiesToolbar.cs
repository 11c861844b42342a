/*
 * Assembles the property toolbar for a polygon sketch to scale in the same way as the perimeter
 * toolbar, but with fill and hatch components in place of line endings. Components are added to a
 * list in a fixed order using string property names, including TextStyle dotted paths. A measure
 * units component is inserted when the polygon has a length unit, and a measurement totals
 * component is appended when the totals view model is not detached. Components that take a
 * transaction manager all use batchSource.TransactionManager rather than a manager passed in.
 */
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;
using CoreLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class PolygonSketchAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public PolygonSketchAnnotationDynamicPropertiesToolbar(IAnnotationSketchPolygonModel polygon, IDocumentModel activeDocument,
            IBatchDataManager batchManager, IDocumentModel batchSource, IMeasurementTotalsViewModel measurementTotals, bool canAddToToolChest, bool canSelectLayer)
        {
            // Every component gates editing on this name; as with the other constants, a mismatch
            // with the model's property is not caught at compile time.
            const string editPropName = "IsEditable";
            const string LineColorProp = "LineColor";
            const string LineStyleProp = "LineStyle";
            const string LineStyleOptionsProp = "LineStyleOptions";
            const string LineOpacityProp = "LineOpacity";
            const string LineWeightProp = "LineWeight";
            const string FillColorProp = "FillColor";
            const string FillOpacityProp = "FillOpacity";
            const string HatchPatternProp = "HatchPattern";
            const string HatchColorProp = "HatchColor";
            const string HatchScaleProp = "HatchScale";
            const string HighlightProp = "Highlight";
            const string ShowSegmentsProp = "ShowSegments";
            const string ShowCaptionProp = "ShowCaption";
            const string CaptionOptionsProp = "CaptionOptions";
            // Dotted names address members of the polygon's text style object rather than the
            // polygon itself.
            const string TextStyleFontItemProp = "TextStyle.FontItem";
            const string TextStyleFontSizeProp = "TextStyle.Size";
            const string TextStyleColorProp = "TextStyle.Color";
            const string TextStyleFontBoldProp = "TextStyle.IsBold";
            const string TextStyleFontItalicProp = "TextStyle.IsItalic";
            const string TextStyleFontUnderlineProp = "TextStyle.IsUnderline";
            const string TextStyleFontStrikeThroughProp = "TextStyle.IsStrikeThrough";

            List<BaseDynamicPropertiesToolbarComponent> comps = new List<BaseDynamicPropertiesToolbarComponent>();

            // Subject, label and layer flyout; its last argument is true only when the active
            // document is not a studio session document.
            comps.Add(new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(polygon, editPropName,
                CoreLoc.Translated.StrFeaturePolygonSketchToScale,
                new LayersDataSource(activeDocument),
                new CreateNewLayerDialogViewModel(activeDocument, polygon),
                SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.PolygonSketchToScale,
                nameof(IAnnotationMarkupModel.Subject), nameof(ILayerable.Layer),
                nameof(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.Items),
                nameof(ILabelable.Label),
                canAddToToolChest,
                canSelectLayer,
                (!(activeDocument is IStudioSessionDocumentModel))));
            comps.Add(new CompositeLineStyleDynamicPropertiesToolbarComponent(polygon, editPropName,
                LineColorProp, LineStyleProp,
                LineStyleOptionsProp, LineOpacityProp,
                LineWeightProp, batchSource.TransactionManager));
            // Fill and hatch take positions 2 and 3, so every later component sits one place
            // further along than in the perimeter list.
            comps.Add(new CompositeFillStyleDynamicPropertiesToolbarComponent(polygon, editPropName,
                FillColorProp, FillOpacityProp, batchSource.TransactionManager));

            comps.Add(new HatchPatternDynamicPropertiesToolbarComponent(polygon, HatchPatternProp,
                editPropName, HatchColorProp, HatchScaleProp, batchSource.TransactionManager));
            comps.Add(new HighlightDynamicPropertiesToolbarComponent(polygon, HighlightProp, editPropName));

            comps.Add(new ShowSegmentsDynamicPropertiesToolbarComponent(polygon, ShowSegmentsProp, editPropName, null));

            // The caption data source reads from the polygon, using the same batch manager and
            // batch source that are later given to the units view model.
            comps.Add(new CaptionFlyoutDynamicPropertiesToolbarComponent(polygon, editPropName,
                CoreLoc.Translated.StrShowCaption, ShowCaptionProp,
                new CaptionOptionsDataSource(polygon, batchManager, batchSource),
                CaptionOptionsProp));

            // Both font components are given the ShowCaption and ShowSegments property names
            // alongside a second reference to the polygon.
            comps.Add(new CompositeFontStyleDynamicPropertiesToolbarComponent(polygon, editPropName,
                TextStyleFontItemProp, TextStyleFontSizeProp,
                TextStyleColorProp, polygon, batchSource.TransactionManager, false, true, new[] { ShowCaptionProp, ShowSegmentsProp }));
            comps.Add(new SimpleFontStyleDynamicPropertiesToolbarComponent(polygon, editPropName,
                TextStyleFontBoldProp, TextStyleFontItalicProp,
                TextStyleFontUnderlineProp, TextStyleFontStrikeThroughProp,
                polygon, ShowCaptionProp, ShowSegmentsProp));

            // Without a length unit the list keeps nine entries before the totals check.
            if (polygon.LengthUnit != null)
            {
                // The view model takes an array of sketch polygons; here it holds only this one.
                var measureUnitsViewModel = new MeasureUnitsViewModel(
                            new IAnnotationSketchPolygonModel[] { polygon }, batchManager, activeDocument, polygon);

                MeasureUnitsDynamicPropertiesToolbarComponent component =
                   new MeasureUnitsDynamicPropertiesToolbarComponent(measureUnitsViewModel, editPropName);

                // Before this insert, positions 0 to 8 hold subject flyout, line style, fill,
                // hatch, highlight, show segments, caption, composite font and simple font. Index
                // 6 puts units after show segments and moves caption to 7, which is the same
                // relative place as index 5 in the perimeter list. Changing any earlier Add shifts
                // where this index lands.
                comps.Insert(6, component);
            }
            // Totals go last, after any units component, giving at most eleven components.
            if (!measurementTotals.IsDetached)
            {
                comps.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(polygon, editPropName, measurementTotals));
            }

            // The list itself becomes the component sequence.
            this.Components = comps;
        }

        /// <summary>
        /// Holds the list built in the constructor, including any conditional components.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// Not assigned by the constructor, so it is null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
