/*
 * Builds the ordered list of toolbar components shown for one dimension annotation. The components
 * are, in order: subject/layer flyout, line style, line endings, highlight, caption flyout,
 * composite font and simple font styles. Each is bound to the dimension object through string
 * property names, and most take "IsEditable" as well. Line, line-ending and font components
 * receive batchSource's transaction manager, and the caption data source receives batchManager and
 * batchSource. Unlike the diameter toolbar, there is no fill, hatch, measure units or totals
 * component, and nothing is inserted out of order.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Class representing a dynamic properties
    /// toolbar model for dimension
    /// annotations.
    /// </summary>
    public class DimensionAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the DimensionAnnotationDynamicPropertiesToolbar class.
        /// </summary>
        /// <param name="dimension">
        /// Represents the settings for dimensions in this toolbar.
        /// </param>
        /// <param name="textStyleModel">
        /// Represents the settings for TextStyle.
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
        /// <param name="canAddToToolChest">
        /// Value indicating if a drawing can be added to a tool chest.
        /// </param>
        /// <param name="canSelectLayer">
        /// Value indicating if the layer describing a drawing can be changed.
        /// </param>
        public DimensionAnnotationDynamicPropertiesToolbar(
            IAnnotationDimensionModel dimension,
            ITextStyleModel textStyleModel,
            IDocumentModel activeDocument,
            IBatchDataManager batchManager,
            IDocumentModel batchSource,
            bool canAddToToolChest,
            bool canSelectLayer)
        {
            // Components appear in the order they are added to this list. There is no later
            // Insert, so a new component must be added at the point where it should appear.
            List<BaseDynamicPropertiesToolbarComponent> components = new List<BaseDynamicPropertiesToolbarComponent>();
            // This flyout is the subject and layer variant without a "Label" path, and it takes an
            // extra trailing true. The canAddToToolChest and canSelectLayer flags pass straight
            // through. The second-to-last argument is true only when the active document is not a
            // studio session document.
            components.Add(
                    new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                        dimension,
                        "IsEditable",
                        Mirilix.Core.Localization.CoreLoc.Translated.StrDimension,
                        new LayersDataSource(activeDocument),
                        new CreateNewLayerDialogViewModel(activeDocument, dimension),
                        SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Dimension,
                        "Subject",
                        "Layer",
                        "Items",
                        canAddToToolChest,
                        canSelectLayer,
                        !(activeDocument is IStudioSessionDocumentModel),
                        true));
            // These line property names must match the dimension model's property names, because
            // they are plain strings.
            components.Add(
                    new CompositeLineStyleDynamicPropertiesToolbarComponent(
                        dimension,
                        "IsEditable",
                        "LineColor",
                        "LineStyle",
                        "LineStyleOptions",
                        "LineOpacity",
                        "LineWeight",
                        batchSource.TransactionManager));
            // Line endings take separate start and end styles and scales plus "FillColor". Since
            // no fill component is added for dimensions, FillColor is reached only through this
            // component.
            components.Add(
                    new LineEndingsDynamicPropertiesToolbarComponent(
                        dimension,
                        "IsEditable",
                        "LineStartStyle",
                        "LineStartScale",
                        "LineEndStyle",
                        "LineEndScale",
                        "FillColor",
                        true,
                        batchSource.TransactionManager));
            // Highlight takes only the highlight and editability names and no transaction manager,
            // unlike the line and font components.
            components.Add(
                    new HighlightDynamicPropertiesToolbarComponent(
                        dimension,
                        "Highlight",
                        "IsEditable"));
            // The caption data source uses both batchManager and batchSource for the same
            // dimension object.
            components.Add(
                    new CaptionFlyoutDynamicPropertiesToolbarComponent(
                        dimension,
                        "IsEditable",
                        Mirilix.Core.Localization.CoreLoc.Translated.StrShowCaption,
                        "ShowCaption",
                        new CaptionOptionsDataSource(dimension, batchManager, batchSource),
                        "CaptionOptions"));
            // Both boolean arguments are true here, compared with false and true in the diameter
            // toolbar. "ShowCaption" is passed as an additional property name.
            components.Add(
                    new CompositeFontStyleDynamicPropertiesToolbarComponent(
                        dimension,
                        "IsEditable",
                        "TextStyle.FontItem",
                        "TextStyle.Size",
                        "TextStyle.Color",
                        dimension,
                        batchSource.TransactionManager,
                        true,
                        true,
                        new[] { "ShowCaption" }));
            // Only bold, italic, underline and strikethrough are listed. Subscript and superscript
            // are not part of this component.
            components.Add(
                    new SimpleFontStyleDynamicPropertiesToolbarComponent(
                        dimension,
                        "IsEditable",
                        "TextStyle.IsBold",
                        "TextStyle.IsItalic",
                        "TextStyle.IsUnderline",
                        "TextStyle.IsStrikeThrough",
                        dimension,
                        new[] { "ShowCaption" }));

            // Seven components are stored, and this class never changes the list after
            // construction.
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
