namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System.Collections.Generic;

    using Components;
    using DataSources;
    using global::Mirilix.Core.Localization;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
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
                    isEditableBindingPath: "IsEditable",
                    subject: CoreLoc.Translated.StrRectangle,
                    layersDataSource: new LayersDataSource(activeDocument),
                    createNewLayersDialogViewModel: new CreateNewLayerDialogViewModel(activeDocument, square),
                    subjectFlyoutImageType: SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Rectangle,
                    // NOTE: Hardcoded bind paths
                    subjectBindingPath: "Subject",
                    layerBindingPath: "Layer",
                    layersCollectionBindingPath: "Items",
                    canAddToToolChest: canAddToToolChest,
                    canSelectLayer: canSelectLayer,
                    showlabel: !(activeDocument is IStudioSessionDocumentModel),
                    showChangeColoredAreasToStampColors: true
                ),

                // Line Style
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    subject: square,
                    isEditableBindingPath: "IsEditable",
                    colorPickerBindingPath: nameof(IHasLineColor.LineColor),
                    lineStyleFlyoutBindingPath: nameof(IHasLineStyle.LineStyle),
                    lineStyleOptionsBindingPath: "LineStyleOptions",
                    opacityPickerBindingPath: nameof(IHasLineColor.LineOpacity),
                    thicknessPickerBindingPath: nameof(IHasLineStyle.LineWeight),
                    transactionManager: transactionManager
                ),

                // Fill Style
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    subject: square,
                    isEditableBindingPath: "IsEditable",
                    colorPickerBindingPath: nameof(IHasFillColor.FillColor),
                    opacityPickerBindingPath: nameof(IHasFillColor.FillOpacity),
                    transactionManager: transactionManager
                ),

                // Hatch Pattern
                new HatchPatternDynamicPropertiesToolbarComponent(
                    subject: square,
                    hatchPatternFlyoutBindingPath: nameof(IHasHatchStyle.HatchPattern),
                    isEditableBindingPath: "IsEditable",
                    colorPickerBindingPath: nameof(IHasHatchStyle.HatchColor),
                    scalePickerBindingPath: nameof(IHasHatchStyle.HatchScale),
                    transactionManager: transactionManager
                ),

                // Highlight
                new HighlightDynamicPropertiesToolbarComponent(
                    subject: square,
                    highlightTextBindingPath: nameof(IBackgroundHighlightEnabled.Highlight),
                    isEditableBindingPath: "IsEditable"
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
