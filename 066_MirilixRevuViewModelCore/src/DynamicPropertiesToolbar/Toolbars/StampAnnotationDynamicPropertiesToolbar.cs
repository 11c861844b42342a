/*
 * Builds the fixed set of toolbar components for a stamp annotation as an array assigned once in
 * the constructor. Each component binds to the stamp by property-name paths and checks its
 * "IsEditable" property. The colour picker, line weight and fill components commit their edits
 * through the transaction manager passed in. The components run in this order: layer flyout, a
 * text label named by resource, line colour, line style, line weight, fill, stamp colours and
 * blend mode.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System.Collections.Generic;

    using Components;
    using DataSources;

    using global::Mirilix.Core.Localization;

    using global::Mirilix.Revu.Model.Core.Enums;

    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

    using Layers;

    /// <summary>
    /// Represents the Dynamic Properties Toolbar for a Stamp Annotation
    /// </summary>
    public class StampAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stamp">The selected annotation</param>
        /// <param name="activeDocument">Active Document</param>
        /// <param name="transactionManager">The transaction manager</param>
        /// <param name="canAddToToolChest">[Flag] Indicates if the <paramref name="stamp"/> can be added to a toolchest</param>
        /// <param name="canSelectLayer">[Flag] Indicates if the <paramref name="stamp"/> can select a layer</param>
        public StampAnnotationDynamicPropertiesToolbar(
            IAnnotationStampModel stamp,
            IDocumentModel activeDocument,
            ITransactionManager transactionManager,
            bool canAddToToolChest,
            bool canSelectLayer
        )
        {
            // Display order follows the array. The flyout shows the stamp image with the
            // StrFlattenStamp tooltip. Subject selection is disabled whenever the active document
            // is a studio session document, independently of canSelectLayer. The line label
            // component is given CoreLoc.Translated and the name of the StrLineColon resource, not
            // the resolved text. Line colour excludes transparency and uses the markup line colour
            // source. The fill component reads opacity from a property named "Opacity", and the
            // blend mode component binds "BlendMode".
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                // Layers
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    stamp,
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrFlattenStamp,
                    layersDataSourceObject: new LayersDataSource(activeDocument),
                    createNewLayerDialogViewModel: new CreateNewLayerDialogViewModel(activeDocument, stamp),
                    imageType: SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Stamp,
                    // NOTE: Hardcoded bind paths
                    subjectProperty: "Subject",
                    layerProperty: "Layer",
                    collectionProperty: "Items",
                    canAddToToolChest: canAddToToolChest,
                    canSelectLayer: canSelectLayer,
                    canSelectSubject: !(activeDocument is IStudioSessionDocumentModel)
                ),

                // Line Color 
                new TextDynamicPropertiesToolbarComponent(
                    CoreLoc.Translated,
                    nameof(CoreLoc.Translated.StrLineColon),
                    "IsEditable",
                    stamp
                ),
                new ColorPickerDynamicPropertiesToolbarComponent(
                    sourceObject: stamp,
                    bindingPath: nameof(ILineColorable.LineColor),
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrLineColor,
                    canEditSource: stamp,
                    transactionManager: transactionManager,
                    allowTransparent: false,
                    colorSource: ColorSourceEnum.MarkupLineColor
                ),

                // Line Style
                new LineStyleDynamicPropertiesToolbarComponent(
                    sourceObject: stamp,
                    bindingPath: nameof(ILineStyleable.LineStyle),
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrLineStyle,
                    lineStyleOptionsPath: "LineStyleOptions"
                ),

                // Line Weight
                new LineThicknessDynamicProperitesToolbarComponent(
                    sourceObject: stamp,
                    bindingPath: nameof(ILineWeightable.LineWeight),
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrLineWeight,
                    transactionManager: transactionManager
                ),

                // Fill Style
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    sourceObject: stamp,
                    canEditPath: "IsEditable",
                    colorPath: nameof(IFillColorable.FillColor),
                    opacityPath: "Opacity",
                    transactionManager: transactionManager
                ),

                // Change Stamp Colors
                new ChangeStampColorsDynamicPropertiesToolbarComponent(
                    sourceObject: stamp,
                    canEditPath: "IsEditable"
                ),

                // Blending Mode
                new CompositeBlendModeDynamicPropertiesToolbarComponent(
                    sourceObject: stamp,
                    canEditPath: "IsEditable",
                    blendModePath: "BlendMode"

                )
            };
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
