namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System.Collections.Generic;

    using Components;
    using DataSources;
    using global::Mirilix.Core.Localization;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using global::Mirilix.Revu.ViewModel.Core.Interfaces;
    using Layers;

    /// <summary>
    /// Represents the Dynamic Properties Toolbar for a Square Annotation
    /// </summary>
    public class SquareAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="square">The selected annotation</param>
        /// <param name="activeDocument">Active Document</param>
        /// <param name="transactionManager">The transaction manager</param>
        /// <param name="canAddToToolChest">[Flag] Indicates if the <paramref name="square"/> can be added to a toolchest</param>
        /// <param name="canSelectLayer">[Flag] Indicates if the <paramref name="square"/> can select a layer</param>
        public SquareAnnotationDynamicPropertiesToolbar(
            IAnnotationSquareModel square,
            IDocumentModel activeDocument,
            ITransactionManager transactionManager,
            bool canAddToToolChest,
            bool canSelectLayer
        )
        {
            // A fixed array, so the square toolbar always shows the same five components in this
            // order: layer, line, fill, hatch, highlight.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                // Layers
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    square,
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrRectangle,
                    layersDataSourceObject: new LayersDataSource(activeDocument),
                    createNewLayerDialogViewModel: new CreateNewLayerDialogViewModel(activeDocument, square),
                    imageType: SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Rectangle,
                    // NOTE: Hardcoded bind paths
                    subjectProperty: "Subject",
                    layerProperty: "Layer",
                    collectionProperty: "Items",
                    canAddToToolChest: canAddToToolChest,
                    canSelectLayer: canSelectLayer,
                    canSelectSubject: !(activeDocument is IStudioSessionDocumentModel)
                ),

                // Line Style
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    sourceObject: square,
                    canEditPath: "IsEditable",
                    colorPath: nameof(ILineColorable.LineColor),
                    lineStylePath: nameof(ILineStyleable.LineStyle),
                    lineStyleOptionsPath: "LineStyleOptions",
                    opacityPath: nameof(ILineOpacitable.LineOpacity),
                    lineThicknessPath: nameof(ILineWeightable.LineWeight),
                    transactionManager: transactionManager
                ),

                // Fill Style
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    sourceObject: square,
                    canEditPath: "IsEditable",
                    colorPath: nameof(IFillColorable.FillColor),
                    opacityPath: nameof(IFillOpacitable.FillOpacity),
                    transactionManager: transactionManager
                ),

                // Hatch Pattern
                new HatchPatternDynamicPropertiesToolbarComponent(
                    sourceObject: square,
                    bindingPath: nameof(IHatchPatternable.HatchPattern),
                    canEditPath: "IsEditable",
                    colorPath: nameof(IHatchPatternable.HatchColor),
                    scalePath: nameof(IHatchPatternable.HatchScale),
                    transactionManager: transactionManager
                ),

                // Highlight
                new HighlightDynamicPropertiesToolbarComponent(
                    sourceObject: square,
                    bindingPath: nameof(IHighlightable.Highlight),
                    canEditPath: "IsEditable"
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
