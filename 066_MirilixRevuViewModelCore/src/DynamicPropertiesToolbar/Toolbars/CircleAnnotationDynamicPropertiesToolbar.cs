/*
 * Builds the property toolbar for an ellipse annotation from a circle model. It holds one subject
 * and layer flyout followed by line style, fill, hatch pattern and highlight components, all bound
 * by nameof property names to the same circle model. The array is fixed at construction and
 * returned in order by Components. The transaction manager reaches the line, fill and hatch
 * components, while the flyout and the highlight component are built without it.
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
    /// Has no text, shape or line-ending components; every entry reads from the circle model alone.
    /// </summary>
    public class CircleAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// activeDocument feeds the flyout's layer list and new-layer dialog and decides its
        /// studio-session argument. Both bool flags go to the flyout only.
        /// </summary>
        public CircleAnnotationDynamicPropertiesToolbar(
            IAnnotationCircleModel circle, 
            IDocumentModel activeDocument,
            ITransactionManager transactionManager,
            bool canAddToToolChest, 
            bool canSelectLayer)
        {
            // The flyout is titled with the localized ellipse string and uses the Ellipse image.
            // Its third-from-last argument is true only when activeDocument is not an
            // IStudioSessionDocumentModel. "Items" is a literal that the compiler does not check.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    circle,
                    nameof(IAnnotationCircleModel.IsEditable),
                    CoreLoc.Translated.StrEllipse,
                    new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, circle),
                    SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Ellipse,
                    nameof(IAnnotationMarkupModel.Subject),
                    nameof(ILayerable.Layer),
                    "Items",
                    canAddToToolChest,
                    canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel),
                    true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    circle,
                    nameof(IAnnotationCircleModel.IsEditable),
                    nameof(IAnnotationCircleModel.LineColor),
                    nameof(IAnnotationCircleModel.LineStyle),
                    nameof(IAnnotationCircleModel.LineStyleOptions),
                    nameof(IAnnotationCircleModel.LineOpacity),
                    nameof(IAnnotationCircleModel.LineWeight),
                    transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    circle,
                    nameof(IAnnotationCircleModel.IsEditable),
                    nameof(IAnnotationCircleModel.FillColor),
                    nameof(IAnnotationCircleModel.FillOpacity),
                    transactionManager),
                new HatchPatternDynamicPropertiesToolbarComponent(
                    circle,
                    nameof(IAnnotationCircleModel.HatchPattern),
                    nameof(IAnnotationCircleModel.IsEditable),
                    nameof(IAnnotationCircleModel.HatchColor),
                    nameof(IAnnotationCircleModel.HatchScale),
                    transactionManager),
                new HighlightDynamicPropertiesToolbarComponent(
                    circle,
                    nameof(IAnnotationCircleModel.Highlight),
                    nameof(IAnnotationCircleModel.IsEditable)),
            };
        }

        /// <summary>
        /// Returns the array built in the constructor, in construction order.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
