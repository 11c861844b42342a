/*
 * Builds the hyperlink toolbar from two components: a type, description and layer flyout, and a
 * hyperlink style control. One constructor serves a single hyperlink and the other a
 * multi-selection of hyperlinks. Both use the same component types and property names and differ
 * only in the bound object and their literal flags. Only the single-link constructor lets the
 * caller choose canSelectLayer.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class HyperlinkAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Hyperlinks use TypeName and Description in place of a subject. The flyout receives
        /// false, true and the caller's canSelectLayer, and the style component receives true.
        /// </summary>
        public HyperlinkAnnotationDynamicPropertiesToolbar(IAnnotationHyperlinkModel link, IDocumentModel activeDocument,
                                                           ITransactionManager transactionManager, bool canSelectLayer)
        {
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent(link, nameof(IAnnotationHyperlinkModel.IsEditable), CoreLoc.Translated.StrFeatureHyperlink, 
                                                                                SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Hyperlink,
                                                                                nameof(IAnnotationHyperlinkModel.TypeName), nameof(IAnnotationHyperlinkModel.Description),
                                                                                nameof(IAnnotationHyperlinkModel.Layer), new LayersDataSource(activeDocument), 
                                                                                new CreateNewLayerDialogViewModel(activeDocument, link), nameof(LayersDataSource.Items), false, true, canSelectLayer),
                new HyperlinkStyleDynamicPropertiesToolbarComponent(link, nameof(IAnnotationHyperlinkModel.IsEditable), nameof(IAnnotationHyperlinkModel.HyperlinkStyle), 
                                                                    nameof(IAnnotationHyperlinkModel.LineColor), nameof(IAnnotationHyperlinkModel.LineWeight), true, transactionManager)
            };
        }

        /// <summary>
        /// The multi-select view model is bound with names taken from IAnnotationHyperlinkModel, so
        /// it is addressed by the same property names as a single link. Here the flyout flags
        /// become false, false, true, and the style component gets false. The new-layer dialog view
        /// model receives the multi-select view model in place of a link.
        /// </summary>
        public HyperlinkAnnotationDynamicPropertiesToolbar(HyperlinkMultiSelectViewModel link, IDocumentModel activeDocument, 
                                                           ITransactionManager transactionManager)
        {
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent(link, nameof(IAnnotationHyperlinkModel.IsEditable), CoreLoc.Translated.StrFeatureHyperlink, 
                                                                                SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Hyperlink,
                                                                                nameof(IAnnotationHyperlinkModel.TypeName), nameof(IAnnotationHyperlinkModel.Description),
                                                                                nameof(IAnnotationHyperlinkModel.Layer), new LayersDataSource(activeDocument), 
                                                                                new CreateNewLayerDialogViewModel(activeDocument, link), nameof(LayersDataSource.Items), false, false, true),
                new HyperlinkStyleDynamicPropertiesToolbarComponent(link, nameof(IAnnotationHyperlinkModel.IsEditable), nameof(IAnnotationHyperlinkModel.HyperlinkStyle), 
                                                                    nameof(IAnnotationHyperlinkModel.LineColor), nameof(IAnnotationHyperlinkModel.LineWeight), 
                                                                    false, transactionManager)
            };
        }

        /// <summary>
        /// Components holds whichever of the two arrays the chosen constructor built.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
