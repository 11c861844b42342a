using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Layers;
using CoreLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Toolbar for a volume measurement: subject and layer, line style, fill, hatch and highlight, as
    /// for a polygon, and the measurement totals when the totals view is attached to the toolbar.
    /// </summary>
    public class VolumeMeasurementAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public VolumeMeasurementAnnotationDynamicPropertiesToolbar(IAnnotationMeasureVolumeModel volume, IDocumentModel activeDocument,
            IBatchDataManager batchManager, IDocumentModel batchSource, IMeasurementTotalsViewModel measurementTotals, bool canAddToToolChest, bool canSelectLayer)
        {
            var transactionManager = batchSource.TransactionManager;
            var comps = new List<BaseDynamicPropertiesToolbarComponent>
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(volume, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                CoreLoc.Translated.StrVolumeMeasurement,
                new LayersDataSource(activeDocument),
                new CreateNewLayerDialogViewModel(activeDocument, volume),
                SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasureVolume,
                nameof(IAnnotationMarkupModel.Subject), nameof(ILayerable.Layer), nameof(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.Items),
                canAddToToolChest,
                canSelectLayer,
                (!(activeDocument is IStudioSessionDocumentModel)),
                true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(volume, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                nameof(IAnnotationPolygonModel.LineColor), "LineStyle",
                nameof(IAnnotationPolygonModel.LineStyleOptions), nameof(IAnnotationPolygonModel.LineOpacity),
                nameof(IAnnotationPolygonModel.LineWeight), transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(volume, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable)
                , nameof(IAnnotationPolygonModel.FillColor), nameof(IAnnotationPolygonModel.FillOpacity), transactionManager),
                new HatchPatternDynamicPropertiesToolbarComponent(volume, nameof(IAnnotationPolygonModel.HatchPattern), nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable), nameof(IAnnotationPolygonModel.HatchColor),
                nameof(IAnnotationPolygonModel.HatchScale), transactionManager),
                new HighlightDynamicPropertiesToolbarComponent(volume, nameof(IHighlightable.Highlight), nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable))
            };

            if (!measurementTotals.IsDetached)
            {
                comps.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(volume, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable), measurementTotals));
            }

            this.Components = comps;
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
