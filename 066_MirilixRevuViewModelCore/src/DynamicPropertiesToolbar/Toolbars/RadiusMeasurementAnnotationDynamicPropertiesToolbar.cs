/*
 * Assembles the property controls for a radius measurement annotation around one model. Instead of
 * line endings and segments, it offers fill colour and opacity and a hatch pattern with colour and
 * scale. Font controls depend only on the ShowCaption member, because there is no segment toggle.
 * A units control is inserted before the caption flyout only when the model has a length unit. A
 * totals control is appended when the totals view model is attached. All style components commit
 * through the batch source's transaction manager.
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
    public class RadiusMeasurementAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// AddOns is never assigned in this class, so it remains null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }

        /// <summary>
        /// radius is both the component target and the extra model argument for the font and units
        /// components. activeDocument drives layers, the new-layer dialog and the studio-session
        /// flag, while batchSource supplies transactions.
        /// </summary>
        public RadiusMeasurementAnnotationDynamicPropertiesToolbar(IAnnotationMeasureRadiusModel radius, IDocumentModel activeDocument, IBatchDataManager batchManager, IDocumentModel batchSource, IMeasurementTotalsViewModel measurementTotals, bool canAddToToolChest, bool canSelectLayer)
        {
            // The initial order is: 0 subject, label and layer; 1 line style; 2 fill; 3 hatch; 4
            // highlight; 5 caption flyout; 6 and 7 font styles. The fill and hatch components take
            // the place of line endings and segments used by the line measurements.
            var components = new List<BaseDynamicPropertiesToolbarComponent>
            {
                new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(
                    radius,
                    "IsEditable",
                    CoreLoc.Translated.StrRadius,
                    new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, radius),
                    SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Radius,
                    "Subject",
                    "Layer",
                    "Items",
                    "Label",
                    canAddToToolChest,
                    canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel)),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    radius,
                    "IsEditable",
                    "LineColor",
                    "LineStyle",
                    "LineStyleOptions",
                    "LineOpacity",
                    "LineWeight",
                    batchSource.TransactionManager
                    ),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    radius,
                    "IsEditable",
                    "FillColor",
                    "FillOpacity",
                    batchSource.TransactionManager),
                new HatchPatternDynamicPropertiesToolbarComponent(radius, "HatchPattern", "IsEditable", "HatchColor", "HatchScale", batchSource.TransactionManager),
                new HighlightDynamicPropertiesToolbarComponent(radius, "Highlight", "IsEditable"),
                new CaptionFlyoutDynamicPropertiesToolbarComponent(radius, "IsEditable", CoreLoc.Translated.StrShowCaption, "ShowCaption", new CaptionOptionsDataSource(radius, batchManager, batchSource), "CaptionOptions"),
                new CompositeFontStyleDynamicPropertiesToolbarComponent(radius,
                    "IsEditable",
                    "TextStyle.FontItem",
                    "TextStyle.Size",
                    "TextStyle.Color",
                    radius,
                    batchSource.TransactionManager, false, true, new[] { "ShowCaption" }),
                new SimpleFontStyleDynamicPropertiesToolbarComponent(radius, "IsEditable", "TextStyle.IsBold", "TextStyle.IsItalic", "TextStyle.IsUnderline", "TextStyle.IsStrikeThrough", radius, new []{ "ShowCaption" })
            };
            
            
            // Insertion happens only if LengthUnit is set. Index 5 lands between highlight and the
            // caption flyout, moving the caption to 6 and the fonts to 7 and 8. With a null unit,
            // the eight-item order above is kept unchanged.
            if (radius.LengthUnit != null)
                components.Insert(5, new MeasureUnitsDynamicPropertiesToolbarComponent(new MeasureUnitsViewModel(new[] {radius}, batchManager, activeDocument, radius), "IsEditable"));
            
            // The totals control is appended after the fonts only when the totals view model is
            // not detached. With a unit and attached totals there are ten items.
            if (!measurementTotals.IsDetached)
                components.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(radius, "IsEditable", measurementTotals));
            
            // Components exposes the list in the final order built above.
            Components = components;
        }
    }
}
