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
            // A fixed array: the snapshot toolbar has no conditional components, and the array
            // order is the display order.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                // Layers
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    snapshot,
                    isEditableBindingPath: "IsEditable",
                    subject: CoreLoc.Translated.StrSnapshot,
                    layersDataSource: new LayersDataSource(activeDocument),
                    createNewLayersDialogViewModel: new CreateNewLayerDialogViewModel(activeDocument, snapshot),
                    subjectFlyoutImageType: SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Snapshot,
                    // NOTE: Hardcoded bind paths
                    subjectBindingPath: "Subject",
                    layerBindingPath: "Layer",
                    layersCollectionBindingPath: "Items",
                    canAddToToolChest: canAddToToolChest,
                    canSelectLayer: canSelectLayer,
                    showlabel: canSelectLayer,
                    showChangeColoredAreasToStampColors: false
                ),

                // Line Color 
                new TextDynamicPropertiesToolbarComponent(
                    CoreLoc.Translated,
                    nameof(CoreLoc.Translated.StrLineColon),
                    "IsEditable",
                    snapshot
                ),
                new ColorPickerDynamicPropertiesToolbarComponent(
                    subject: snapshot,
                    colorBindingPath: nameof(IHasLineColor.LineColor),
                    isEditableBindingPath: "IsEditable",
                    title: CoreLoc.Translated.StrLineColor,
                    colorObject: snapshot,
                    transactionManager: transactionManager,
                    defaultToTransparency: false,
                    defaultToFillColor: ColorSourceEnum.MarkupLineColor
                ),

                // Line Style
                new LineStyleDynamicPropertiesToolbarComponent(
                    subject: snapshot,
                    lineStyleFlyoutBindingPath: nameof(IHasLineStyle.LineStyle),
                    isEditableBindingPath: "IsEditable",
                    title: CoreLoc.Translated.StrLineStyle,
                    lineStyleOptionsBindingPath: "LineStyleOptions"
                ),

                // Line Weight
                new LineThicknessDynamicProperitesToolbarComponent(
                    subject: snapshot,
                    thicknessPickerBindingPath: nameof(IHasLineStyle.LineWeight),
                    isEditableBindingPath: "IsEditable",
                    title: CoreLoc.Translated.StrLineWeight,
                    transactionManager: transactionManager
                ),

                // Fill Style
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    subject: snapshot,
                    isEditableBindingPath: "IsEditable",
                    colorPickerBindingPath: nameof(IHasFillColor.FillColor),
                    opacityPickerBindingPath: "Opacity",
                    transactionManager: transactionManager
                ),

                // Change Stamp Colors
                new ChangeStampColorsDynamicPropertiesToolbarComponent(
                    subject: snapshot,
                    isEditableBindingPath: "IsEditable"
                ),

                // Blending Mode
                new CompositeBlendModeDynamicPropertiesToolbarComponent(
                    subject: snapshot,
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
