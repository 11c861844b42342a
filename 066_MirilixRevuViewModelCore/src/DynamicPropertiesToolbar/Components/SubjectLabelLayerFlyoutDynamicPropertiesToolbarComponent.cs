using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The subject and layer flyout of a measurement, which also edits the markup's label.
    /// </summary>
    public class SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent : SubjectLayerFlyoutDynamicPropertiesToolbarComponent
    {
        public SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string tooltipText,
            LayersDataSource layersDataSourceObject, ICreateNewLayerDialogViewModel createNewLayerDialogViewModel, FlyoutImageType imageType,
            string subjectPath, string layerPath, string layersDataSourcePath, string labelPath, bool canAddToToolChest, bool canSelectLayer,
            bool canAddNewLayer)
            : base(sourceObject, canEditPath, tooltipText, layersDataSourceObject, createNewLayerDialogViewModel, imageType, subjectPath, layerPath,
                   layersDataSourcePath, canAddToToolChest, canSelectLayer, canAddNewLayer)
        {
            LabelPath = labelPath;
        }

        public string LabelPath { get; }
    }
}
