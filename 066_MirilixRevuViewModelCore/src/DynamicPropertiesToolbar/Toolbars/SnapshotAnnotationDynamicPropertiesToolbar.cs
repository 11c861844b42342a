/*
 * Builds the fixed set of toolbar components for a snapshot annotation as an array created once in
 * the constructor. Every component binds to the snapshot through property-name paths and checks
 * its "IsEditable" property. The colour picker, line weight and fill components commit edits
 * through the transaction manager passed in. There are eight components in all: the layer flyout,
 * a text label from the StrLineColon resource, a line colour picker, line style, line weight,
 * fill, stamp colours and blend mode. This is the same sequence the stamp toolbar uses.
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
    /// Represents the Dynamic Properties Toolbar for a Snapshot Annotation
    /// </summary>
    public class SnapshotAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="snapshot">The selected annotation</param>
        /// <param name="activeDocument">Active Document</param>
        /// <param name="transactionManager">The transaction manager</param>
        /// <param name="canAddToToolChest">[Flag] Indicates if the <paramref name="snapshot"/> can be added to a toolchest</param>
        /// <param name="canSelectLayer">[Flag] Indicates if the <paramref name="snapshot"/> can select a layer</param>
        public SnapshotAnnotationDynamicPropertiesToolbar(
            IAnnotationSnapshotModel snapshot,
            IDocumentModel activeDocument,
            ITransactionManager transactionManager,
            bool canAddToToolChest,
            bool canSelectLayer
        )
        {
            // The array order is the display order. In the layer flyout, subject selection is
            // driven by the canSelectLayer flag, so subject and layer selection are switched on
            // and off together. The text component receives CoreLoc.Translated as its source and
            // the resource name rather than a translated string. The line colour picker offers no
            // transparent option and draws on the markup line colour source. The fill component
            // binds opacity to a property named "Opacity" rather than FillOpacity. Line style
            // edits are given no transaction manager.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                // Layers
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    snapshot,
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrSnapshot,
                    layersDataSourceObject: new LayersDataSource(activeDocument),
                    createNewLayerDialogViewModel: new CreateNewLayerDialogViewModel(activeDocument, snapshot),
                    imageType: SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Snapshot,
                    // NOTE: Hardcoded bind paths
                    subjectProperty: "Subject",
                    layerProperty: "Layer",
                    collectionProperty: "Items",
                    canAddToToolChest: canAddToToolChest,
                    canSelectLayer: canSelectLayer,
                    canSelectSubject: canSelectLayer
                ),

                // Line Color 
                new TextDynamicPropertiesToolbarComponent(
                    CoreLoc.Translated,
                    nameof(CoreLoc.Translated.StrLineColon),
                    "IsEditable",
                    snapshot
                ),
                new ColorPickerDynamicPropertiesToolbarComponent(
                    sourceObject: snapshot,
                    bindingPath: nameof(ILineColorable.LineColor),
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrLineColor,
                    canEditSource: snapshot,
                    transactionManager: transactionManager,
                    allowTransparent: false,
                    colorSource: ColorSourceEnum.MarkupLineColor
                ),

                // Line Style
                new LineStyleDynamicPropertiesToolbarComponent(
                    sourceObject: snapshot,
                    bindingPath: nameof(ILineStyleable.LineStyle),
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrLineStyle,
                    lineStyleOptionsPath: "LineStyleOptions"
                ),

                // Line Weight
                new LineThicknessDynamicProperitesToolbarComponent(
                    sourceObject: snapshot,
                    bindingPath: nameof(ILineWeightable.LineWeight),
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrLineWeight,
                    transactionManager: transactionManager
                ),

                // Fill Style
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    sourceObject: snapshot,
                    canEditPath: "IsEditable",
                    colorPath: nameof(IFillColorable.FillColor),
                    opacityPath: "Opacity",
                    transactionManager: transactionManager
                ),

                // Change Stamp Colors
                new ChangeStampColorsDynamicPropertiesToolbarComponent(
                    sourceObject: snapshot,
                    canEditPath: "IsEditable"
                ),

                // Blending Mode
                new CompositeBlendModeDynamicPropertiesToolbarComponent(
                    sourceObject: snapshot,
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
