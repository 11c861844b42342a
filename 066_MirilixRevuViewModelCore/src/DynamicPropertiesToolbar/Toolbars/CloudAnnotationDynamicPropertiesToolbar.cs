/*
 * Builds the property toolbar for a cloud annotation with the same layout as the ellipse toolbar:
 * a subject and layer flyout, then line style, fill, hatch pattern and highlight, each bound by
 * nameof to the one cloud model. Only the flyout's title string and image differ from that
 * toolbar. The components are made once and returned in order through Components, and the given
 * transaction manager is handed to the line, fill and hatch components.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// No text, shape or line-ending controls appear here; every component reads the cloud model.
    /// </summary>
    public class CloudAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Only the layer flyout uses canAddToToolChest and canSelectLayer. activeDocument builds
        /// that flyout's layer source and new-layer dialog.
        /// </summary>
        public CloudAnnotationDynamicPropertiesToolbar(
            IAnnotationCloudModel cloud,
            IDocumentModel activeDocument, 
            ITransactionManager transactionManager,
            bool canAddToToolChest,
            bool canSelectLayer)
        {
            // The flyout is labelled with the localized cloud string and the Cloud image. Its
            // studio-session argument is true only when activeDocument is not an
            // IStudioSessionDocumentModel.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    cloud,
                    nameof(IAnnotationCloudModel.IsEditable),
                    CoreLoc.Translated.StrCloud,
                    new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, cloud),
                    SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Cloud,
                    nameof(IAnnotationMarkupModel.Subject),
                    nameof(ILayerable.Layer),
                    "Items",
                    canAddToToolChest,
                    canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel),
                    true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    cloud,
                    nameof(IAnnotationCloudModel.IsEditable),
                    nameof(IAnnotationCloudModel.LineColor),
                    nameof(IAnnotationCloudModel.LineStyle),
                    nameof(IAnnotationCloudModel.LineStyleOptions),
                    nameof(IAnnotationCloudModel.LineOpacity),
                    nameof(IAnnotationCloudModel.LineWeight),
                    transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    cloud,
                    nameof(IAnnotationCloudModel.IsEditable),
                    nameof(IAnnotationCloudModel.FillColor),
                    nameof(IAnnotationCloudModel.FillOpacity),
                    transactionManager),
                new HatchPatternDynamicPropertiesToolbarComponent(
                    cloud,
                    nameof(IAnnotationCloudModel.HatchPattern),
                    nameof(IAnnotationCloudModel.IsEditable),
                    nameof(IAnnotationCloudModel.HatchColor),
                    nameof(IAnnotationCloudModel.HatchScale),
                    transactionManager),
                new HighlightDynamicPropertiesToolbarComponent(
                    cloud,
                    nameof(IAnnotationCloudModel.Highlight),
                    nameof(IAnnotationCloudModel.IsEditable)),
            };
        }

        /// <summary>
        /// Returns the fixed array from the constructor.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
