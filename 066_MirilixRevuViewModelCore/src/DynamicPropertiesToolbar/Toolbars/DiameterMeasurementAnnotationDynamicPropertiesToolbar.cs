/*
 * Builds the ordered list of toolbar components shown for one diameter measurement annotation.
 * Every component gets the same diameter object together with string property names or dotted
 * paths, such as TextStyle.Size, and most also get "IsEditable". Components that change line,
 * fill, hatch or font settings get batchSource's transaction manager. The caption data source and
 * the measure units view model get batchManager instead. The measure units component is inserted
 * at a fixed position after the others are added, and a totals component is appended only when the
 * totals view model is not detached.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Class representing a dynamic properties
    /// toolbar model for diameter based measurement
    /// annotations.
    /// </summary>
    public class DiameterMeasurementAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the DiameterMeasurementAnnotationDynamicPropertiesToolbar class.
        /// </summary>
        /// <param name="diameter">
        /// Represents the settings for diameters in this toolbar.
        /// </param>
        /// <param name="activeDocument">
        /// Active document.
        /// </param>
        /// <param name="batchManager">
        /// Batch Manager.
        /// </param>
        /// <param name="batchSource">
        /// Batch Source.
        /// </param>
        /// <param name="measurementTotals">
        /// Measurement Totals.
        /// </param>
        /// <param name="canAddToToolChest">
        /// Value indicating if a drawing can be added to a tool chest.
        /// </param>
        /// <param name="canSelectLayer">
        /// Value indicating if the layer describing a drawing can be changed.
        /// </param>
        public DiameterMeasurementAnnotationDynamicPropertiesToolbar(IAnnotationMeasureDiameterModel diameter, IDocumentModel activeDocument, IBatchDataManager batchManager, IDocumentModel batchSource, IMeasurementTotalsViewModel measurementTotals, bool canAddToToolChest, bool canSelectLayer)
        {
            // The position in this list is the display order of the components, which is why the
            // Insert call further down uses a fixed index.
            List<BaseDynamicPropertiesToolbarComponent> components = new List<BaseDynamicPropertiesToolbarComponent>();
            // This combined subject, label and layer flyout has its own "Label" path.
            // canAddToToolChest and canSelectLayer are passed through unchanged. The last argument
            // is true only when the active document is not a studio session document.
            components.Add(
                    new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(
                        diameter,
                        "IsEditable",
                        Mirilix.Core.Localization.CoreLoc.Translated.StrDiameter,
                        new LayersDataSource(activeDocument),
                        new CreateNewLayerDialogViewModel(activeDocument, diameter),
                        SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Diameter,
                        "Subject",
                        "Layer",
                        "Items",
                        "Label",
                        canAddToToolChest,
                        canSelectLayer,
                        !(activeDocument is IStudioSessionDocumentModel)));
            // The string literals here are plain names, so the compiler does not check them
            // against the model's properties. Renaming a property on the diameter model means
            // updating the matching string.
            components.Add(
                    new CompositeLineStyleDynamicPropertiesToolbarComponent(
                        diameter,
                        "IsEditable",
                        "LineColor",
                        "LineStyle",
                        "LineStyleOptions",
                        "LineOpacity",
                        "LineWeight",
                        batchSource.TransactionManager));
            components.Add(
                    new CompositeFillStyleDynamicPropertiesToolbarComponent(
                        diameter,
                        "IsEditable",
                        "FillColor",
                        "FillOpacity",
                        batchSource.TransactionManager));
            components.Add(
                    new HatchPatternDynamicPropertiesToolbarComponent(
                        diameter,
                        "HatchPattern",
                        "IsEditable",
                        "HatchColor",
                        "HatchScale",
                        batchSource.TransactionManager));
            components.Add(
                    new HighlightDynamicPropertiesToolbarComponent(
                        diameter,
                        "Highlight",
                        "IsEditable"));
            // The caption data source is given both batchManager and batchSource, whereas the
            // line, fill, hatch and font components take only batchSource.TransactionManager.
            components.Add(
                    new CaptionFlyoutDynamicPropertiesToolbarComponent(
                        diameter,
                        "IsEditable",
                        Mirilix.Core.Localization.CoreLoc.Translated.StrShowCaption,
                        "ShowCaption",
                        new CaptionOptionsDataSource(diameter, batchManager, batchSource),
                        "CaptionOptions"));
            // The two boolean arguments are false and true here, while the dimension toolbar
            // passes true and true. The trailing array names "ShowCaption" as an extra property
            // handed to the component.
            components.Add(
                    new CompositeFontStyleDynamicPropertiesToolbarComponent(
                        diameter,
                        "IsEditable",
                        "TextStyle.FontItem",
                        "TextStyle.Size",
                        "TextStyle.Color",
                        diameter,
                        batchSource.TransactionManager,
                        false,
                        true,
                        new[] { "ShowCaption" }));
            // Unlike the count text style model, this component is given no subscript or
            // superscript paths, only bold, italic, underline and strikethrough.
            components.Add(
                new SimpleFontStyleDynamicPropertiesToolbarComponent(
                    diameter,
                    "IsEditable",
                    "TextStyle.IsBold",
                    "TextStyle.IsItalic",
                    "TextStyle.IsUnderline",
                    "TextStyle.IsStrikeThrough",
                    diameter,
                    new[] { "ShowCaption" }));
            // The measure units view model is built over a one-element array holding only this
            // diameter, with diameter also passed as its last argument.
            var measureUnits = new MeasureUnitsDynamicPropertiesToolbarComponent(
                    new MeasureUnitsViewModel(
                        new IAnnotationMeasureDiameterModel[] { diameter },
                        batchManager,
                        activeDocument,
                        diameter),
                    "IsEditable");
            // Index 5 places measure units right after Highlight and before the caption flyout.
            // The order becomes subject/layer, line, fill, hatch, highlight, measure units,
            // caption, font, simple font. At least five components must already be in the list,
            // and eight are present at this point.
            components.Insert(
                5,
                measureUnits);
            // When the totals view model is attached, the totals component goes last, at index 9.
            // When it is detached, the list ends with the simple font component.
            if (!measurementTotals.IsDetached)
            {
                components.Add(
                        new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(
                            diameter,
                            "IsEditable",
                            measurementTotals));
            }

            // The list is handed out as an IEnumerable, and after construction this class never
            // adds, removes or reorders its components.
            Components = components;
        }

        #endregion Constructors [1]

        #region Properties (2)

        /// <summary>
        /// Gets the collections of components
        /// in the dynamic toolbar.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        /// <summary>
        /// Gets the collection of add on components
        /// in the dynamic toolbar.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }

        #endregion Properties [2]
    }
}
