namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System.Collections.Generic;

    using Components;
    using DataSources;

    using global::Mirilix.Core.Localization;

    using global::Mirilix.Revu.Model.Core.Enums;

    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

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
            // A fixed array with the same component order as the snapshot toolbar. The subject
            // text uses the flatten stamp string and the stamp flyout image.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                // Layers
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    stamp,
                    isEditableBindingPath: "IsEditable",
                    subject: CoreLoc.Translated.StrFlattenStamp,
                    layersDataSource: new LayersDataSource(activeDocument),
                    createNewLayersDialogViewModel: new CreateNewLayerDialogViewModel(activeDocument, stamp),
                    subjectFlyoutImageType: SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Stamp,
                    // NOTE: Hardcoded bind paths
                    subjectBindingPath: "Subject",
                    layerBindingPath: "Layer",
                    layersCollectionBindingPath: "Items",
                    canAddToToolChest: canAddToToolChest,
                    canSelectLayer: canSelectLayer,
                    showlabel: !(activeDocument is IStudioSessionDocumentModel),
                    showChangeColoredAreasToStampColors: true
                ),

                // Line Color 
                new TextDynamicPropertiesToolbarComponent(
                    CoreLoc.Translated,
                    nameof(CoreLoc.Translated.StrLineColon),
                    "IsEditable",
                    stamp
                ),
                new ColorPickerDynamicPropertiesToolbarComponent(
                    subject: stamp,
                    colorBindingPath: nameof(IHasLineColor.LineColor),
                    isEditableBindingPath: "IsEditable",
                    title: CoreLoc.Translated.StrLineColor,
                    colorObject: stamp,
                    transactionManager: transactionManager,
                    defaultToTransparency: false,
                    defaultToFillColor: ColorSourceEnum.MarkupLineColor
                ),

                // Line Style
                new LineStyleDynamicPropertiesToolbarComponent(
                    subject: stamp,
                    lineStyleFlyoutBindingPath: nameof(IHasLineStyle.LineStyle),
                    isEditableBindingPath: "IsEditable",
                    title: CoreLoc.Translated.StrLineStyle,
                    lineStyleOptionsBindingPath: "LineStyleOptions"
                ),

                // Line Weight
                new LineThicknessDynamicProperitesToolbarComponent(
                    subject: stamp,
                    thicknessPickerBindingPath: nameof(IHasLineStyle.LineWeight),
                    isEditableBindingPath: "IsEditable",
                    title: CoreLoc.Translated.StrLineWeight,
                    transactionManager: transactionManager
                ),

                // Fill Style
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    subject: stamp,
                    isEditableBindingPath: "IsEditable",
                    colorPickerBindingPath: nameof(IHasFillColor.FillColor),
                    opacityPickerBindingPath: "Opacity",
                    transactionManager: transactionManager
                ),

                // Change Stamp Colors
                new ChangeStampColorsDynamicPropertiesToolbarComponent(
                    subject: stamp,
                    isEditableBindingPath: "IsEditable"
                ),

                // Blending Mode
                new CompositeBlendModeDynamicPropertiesToolbarComponent(
                    subject: stamp,
                    isEditableBindingPath: "IsEditable",
                    blendModeFlyoutBindingPath: "BlendMode"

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
