/*
 * Assembles the toolbar for a length measurement. It starts with subject, label and layer, then
 * line style, line endings and highlight, then caption and caption font controls. After the list
 * is built, a measure-units control is inserted into it and a totals control may be appended.
 * Edits go through the batch source's transaction manager, while the units and caption options
 * also use the batch manager.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;
using System.Collections.Generic;
using static Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components.SubjectLayerFlyoutDynamicPropertiesToolbarComponent;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class LengthMeasurementAnnotationDynamicPropertiesToolbar: IDynamicPropertiesToolbar
    {
        /// <summary>
        /// No transaction manager is passed in. Every editing component takes
        /// batchSource.TransactionManager, so batchSource must not be null.
        /// </summary>
        public LengthMeasurementAnnotationDynamicPropertiesToolbar( IAnnotationMeasureLengthModel length, IDocumentModel activeDocument,
            IBatchDataManager batchManager, IDocumentModel batchSource, IMeasurementTotalsViewModel measurementTotals, bool canAddToToolChest, bool canSelectLayer)
        {
            // Holds seven entries before the units insert. The final count is eight, or nine when
            // the totals control is added.
            var components = new List<BaseDynamicPropertiesToolbarComponent>
            {
                new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(length, "IsEditable", CoreLoc.Translated.StrLength, new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, length), FlyoutImageType.Length, "Subject", "Layer", "Items", "Label",
                    canAddToToolChest, canSelectLayer, !(activeDocument is IStudioSessionDocumentModel)),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(length, "IsEditable", "LineColor", "LineStyle", "LineStyleOptions", "LineOpacity", "LineWeight", batchSource.TransactionManager),
                new LineEndingsDynamicPropertiesToolbarComponent(length, "IsEditable", "LineStartStyle", "LineStartScale", "LineEndStyle", "LineEndScale", "FillColor", true,
                    batchSource.TransactionManager),
                new HighlightDynamicPropertiesToolbarComponent(length, "Highlight", "IsEditable"),
                new CaptionFlyoutDynamicPropertiesToolbarComponent(length, "IsEditable", CoreLoc.Translated.StrShowCaption, "ShowCaption", new CaptionOptionsDataSource(length, batchManager, batchSource),
                    "CaptionOptions"),
                new CompositeFontStyleDynamicPropertiesToolbarComponent(length, "IsEditable", "TextStyle.FontItem", "TextStyle.Size", "TextStyle.Color",
                    length, batchSource.TransactionManager, false, true, new[] { "ShowCaption" }),
                new SimpleFontStyleDynamicPropertiesToolbarComponent(length, "IsEditable",
                    "TextStyle.IsBold", "TextStyle.IsItalic", "TextStyle.IsUnderline", "TextStyle.IsStrikeThrough", length, "ShowCaption")
            };

            // The units view model gets a one-element array, so it works on this measurement only.
            var measureUnits = new MeasureUnitsViewModel(new[] { length }, batchManager, activeDocument, length);
            // Index 4 places the units control right after the highlight and before the caption
            // flyout; it depends on the initializer order above and must move if entries are
            // added or removed before it.
            components.Insert(4, new MeasureUnitsDynamicPropertiesToolbarComponent(measureUnits, "IsEditable"));

            // Totals go last, and only while the totals view model is not detached.
            if (!measurementTotals.IsDetached)
                components.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(length, "IsEditable", measurementTotals));

            // The same List is exposed, so its order after the insert and optional append is the
            // order callers enumerate.
            Components = components;
        }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
