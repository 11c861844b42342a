/*
 * Assembles the ordered property controls shown for a polylength measurement annotation. Each
 * component wraps the same annotation model and refers to its properties by member name, including
 * dotted paths such as TextStyle.Size. Each component is also gated by the model's IsEditable
 * member. Line, line-ending and font components commit through the batch source's transaction
 * manager. The caption options and units view model also receive the batch manager. The
 * constructor builds the list in one pass, inserts the units control, optionally appends totals,
 * and then publishes it through Components.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class PolylengthMeasurementAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// AddOns is never assigned in this class, so it keeps the default value of null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
        /// <summary>
        /// activeDocument supplies the layer list and the new-layer dialog. It also decides the
        /// last subject flyout flag, which is true for any document that is not an
        /// IStudioSessionDocumentModel. batchSource provides the transaction manager, and the two
        /// can-flags pass straight to the flyout.
        /// </summary>
        public PolylengthMeasurementAnnotationDynamicPropertiesToolbar(IAnnotationMeasurePolylengthModel length, IDocumentModel activeDocument, IBatchDataManager batchManager, IDocumentModel batchSource, IMeasurementTotalsViewModel measurementTotals, bool canAddToToolChest, bool canSelectLayer)
        {
            // There are eight components in display order. Index 5 is the caption flyout, and the
            // insert below depends on that position. Both font components receive the ShowCaption
            // and ShowSegments member names.
            var components = new List<BaseDynamicPropertiesToolbarComponent>
            {
                new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(
                    length,
                    "IsEditable",
                    CoreLoc.Translated.StrPolylengthMeasurement,
                    new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, length),
                    SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Polylength,
                    "Subject",
                    "Layer",
                    "Items",
                    "Label",
                    canAddToToolChest,
                    canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel)),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    length,
                    "IsEditable",
                    "LineColor",
                    "LineStyle",
                    "LineStyleOptions",
                    "LineOpacity",
                    "LineWeight",
                    batchSource.TransactionManager),
                new LineEndingsDynamicPropertiesToolbarComponent(length, "IsEditable", "LineStartStyle", "LineStartScale", "LineEndStyle", "LineEndScale", "FillColor", true, batchSource.TransactionManager),
                new HighlightDynamicPropertiesToolbarComponent(length, "Highlight", "IsEditable"),
                new ShowSegmentsDynamicPropertiesToolbarComponent(length, "ShowSegments", "IsEditable", null),
                new CaptionFlyoutDynamicPropertiesToolbarComponent(length, "IsEditable", CoreLoc.Translated.StrShowCaption, "ShowCaption", new CaptionOptionsDataSource(length, batchManager, batchSource), "CaptionOptions"),
                new CompositeFontStyleDynamicPropertiesToolbarComponent(length,
                    "IsEditable",
                    "TextStyle.FontItem",
                    "TextStyle.Size",
                    "TextStyle.Color",
                    length,
                    batchSource.TransactionManager, false, true, new[] {"ShowCaption", "ShowSegments"}),
                new SimpleFontStyleDynamicPropertiesToolbarComponent(length, "IsEditable", "TextStyle.IsBold", "TextStyle.IsItalic", "TextStyle.IsUnderline", "TextStyle.IsStrikeThrough", length, new[] {"ShowCaption", "ShowSegments"})
            };
            // Inserting at index 5 places the units control between the show-segments toggle and
            // the caption flyout. This pushes the caption from index 5 to 6 and the fonts to 7 and
            // 8. No length-unit check is made here, so the control is always present. Insert
            // throws ArgumentOutOfRangeException if the list holds fewer than five items.
            components.Insert(5, new MeasureUnitsDynamicPropertiesToolbarComponent(new MeasureUnitsViewModel(new[] {length}, batchManager, activeDocument, length), "IsEditable"));
            
            // The totals control is appended only when the totals view model is not detached, so
            // it always comes after the font components.
            if (!measurementTotals.IsDetached)
                components.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(length, "IsEditable", measurementTotals));
            
            // Components exposes the list in exactly the order built above.
            Components = components;
        }
    }
}
