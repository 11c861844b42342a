/*
 * Assembles the property toolbar for a polygon annotation as a fixed array of five components:
 * subject and layer flyout, line style, fill style, hatch pattern and highlight. Property names
 * come from nameof on IAnnotationPolygonModel and related interfaces, except the line style name,
 * which is a literal. The line, fill and hatch components commit changes through the given
 * transaction manager.
 */
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using CoreLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Unlike the polygon sketch toolbar, it has no segment, caption, font, units or totals
    /// components, and its list never varies.
    /// </summary>
    public class PolygonAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// The layer flyout's third-from-last argument is true only when the active document is not
        /// a studio session document.
        /// </summary>
        public PolygonAnnotationDynamicPropertiesToolbar(IAnnotationPolygonModel polygon, IDocumentModel activeDocument, ITransactionManager transactionManager,
            bool canAddToToolChest, bool canSelectLayer)
        {
            // The literal "LineStyle" is not checked by the compiler, so renaming that model
            // property means changing this string by hand.
            this.Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(polygon, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                CoreLoc.Translated.StrPolygon,
                new LayersDataSource(activeDocument),
                new CreateNewLayerDialogViewModel(activeDocument, polygon),
                SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Polygon,
                nameof(IAnnotationMarkupModel.Subject), nameof(ILayerable.Layer), nameof(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.Items),
                canAddToToolChest,
                canSelectLayer,
                (!(activeDocument is IStudioSessionDocumentModel)),
                true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(polygon, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                nameof(IAnnotationPolygonModel.LineColor), "LineStyle",
                nameof(IAnnotationPolygonModel.LineStyleOptions), nameof(IAnnotationPolygonModel.LineOpacity),
                nameof(IAnnotationPolygonModel.LineWeight), transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(polygon, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable)
                , nameof(IAnnotationPolygonModel.FillColor), nameof(IAnnotationPolygonModel.FillOpacity), transactionManager),
                new HatchPatternDynamicPropertiesToolbarComponent(polygon, nameof(IAnnotationPolygonModel.HatchPattern), nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable), nameof(IAnnotationPolygonModel.HatchColor),
                nameof(IAnnotationPolygonModel.HatchScale), transactionManager),
                new HighlightDynamicPropertiesToolbarComponent(polygon, nameof(IHighlightable.Highlight), nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable))
            };
        }

        /// <summary>
        /// Returns the five-element array built in the constructor.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// Not assigned by the constructor, so it is null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
