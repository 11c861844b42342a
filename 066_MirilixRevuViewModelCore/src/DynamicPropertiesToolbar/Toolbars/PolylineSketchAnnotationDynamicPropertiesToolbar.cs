/*
 * Assembles the property controls for a polyline sketch-to-scale annotation, using the same layout
 * as the polylength toolbar. It adds a subject, label and layer flyout, line style and endings,
 * highlight, segments, caption and font controls, all around one sketch model. Unlike polylength,
 * the units control appears only when the model carries a length unit. Totals are appended only
 * when the totals view model is attached. Edits go through the batch source's transaction manager,
 * and the caption options and units view model also take the batch manager.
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
    public class PolylineSketchAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// AddOns is never assigned here and stays null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
        /// <summary>
        /// polylineSketchModel is used both as the component target and as the extra model argument
        /// for the font and units components. The flyout's last flag is false only when
        /// activeDocument is an IStudioSessionDocumentModel.
        /// </summary>
        public PolylineSketchAnnotationDynamicPropertiesToolbar(IAnnotationSketchPolylineModel polylineSketchModel, IDocumentModel activeDocument, IBatchDataManager batchManager, IDocumentModel batchSource, IMeasurementTotalsViewModel measurementTotals, bool canAddToToolChest, bool canSelectLayer)
        {
            // Eight initial items. Index 4 is the show-segments toggle and index 5 the caption
            // flyout. Both font components are given the ShowCaption and ShowSegments member
            // names.
            var components = new List<BaseDynamicPropertiesToolbarComponent>
            {
                new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(
                    polylineSketchModel,
                    "IsEditable",
                    CoreLoc.Translated.StrFeaturePolylineSketchToScale,
                    new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, polylineSketchModel),
                    SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.PolyLineSketchToScale,
                    "Subject",
                    "Layer",
                    "Items",
                    "Label",
                    canAddToToolChest,
                    canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel)),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    polylineSketchModel,
                    "IsEditable",
                    "LineColor",
                    "LineStyle",
                    "LineStyleOptions",
                    "LineOpacity",
                    "LineWeight",
                    batchSource.TransactionManager
                    ),
                new LineEndingsDynamicPropertiesToolbarComponent(polylineSketchModel, "IsEditable", "LineStartStyle", "LineStartScale", "LineEndStyle", "LineEndScale", "FillColor", true, batchSource.TransactionManager),
                new HighlightDynamicPropertiesToolbarComponent(polylineSketchModel, "Highlight", "IsEditable"),
                new ShowSegmentsDynamicPropertiesToolbarComponent(polylineSketchModel, "ShowSegments", "IsEditable", null),
                new CaptionFlyoutDynamicPropertiesToolbarComponent(polylineSketchModel, "IsEditable", CoreLoc.Translated.StrShowCaption, "ShowCaption", new CaptionOptionsDataSource(polylineSketchModel, batchManager, batchSource), "CaptionOptions"),
                new CompositeFontStyleDynamicPropertiesToolbarComponent(polylineSketchModel,
                    "IsEditable",
                    "TextStyle.FontItem",
                    "TextStyle.Size",
                    "TextStyle.Color",
                    polylineSketchModel,
                    batchSource.TransactionManager, false, true, new[] {"ShowCaption", "ShowSegments"}),
                new SimpleFontStyleDynamicPropertiesToolbarComponent(polylineSketchModel, "IsEditable", "TextStyle.IsBold", "TextStyle.IsItalic", "TextStyle.IsUnderline", "TextStyle.IsStrikeThrough", polylineSketchModel, new[] {"ShowCaption", "ShowSegments"}),
            };
            
            // When LengthUnit is null, no units control is added, the list stays at eight items
            // and the caption remains at index 5. Otherwise the control goes in at index 5, just
            // before the caption flyout, and the caption and fonts move up one place. The list
            // always has eight items before this call, so the index is in range.
            if (polylineSketchModel.LengthUnit != null)
                components.Insert(5, new MeasureUnitsDynamicPropertiesToolbarComponent(new MeasureUnitsViewModel(new[] { polylineSketchModel }, batchManager, activeDocument, polylineSketchModel), "IsEditable"));
            
            // Totals are appended last and only when the view model is not detached. A sketch with
            // a length unit and attached totals therefore ends up with ten components.
            if (!measurementTotals.IsDetached)
                components.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(polylineSketchModel, "IsEditable", measurementTotals));
            
            // The list is published as built, so consumers see the order produced by the
            // conditional insert and append.
            Components = components;
        }
    }
}
