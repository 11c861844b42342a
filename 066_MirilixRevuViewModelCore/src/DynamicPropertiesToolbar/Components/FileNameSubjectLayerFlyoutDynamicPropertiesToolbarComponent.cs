/*
 * Extends the subject/layer flyout component with one more stored path, FileNamePath. Every other
 * constructor argument is forwarded to the base. A literal true is passed as the base's final
 * argument, so callers of this class cannot change that value.
 */
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class FileNameSubjectLayerFlyoutDynamicPropertiesToolbarComponent : SubjectLayerFlyoutDynamicPropertiesToolbarComponent
    {
        public FileNameSubjectLayerFlyoutDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string tooltipText, LayersDataSource layersDataSourceObject, ICreateNewLayerDialogViewModel createNewLayerDialogViewModel, FlyoutImageType imageType, string subjectPath, string layerPath, string layersDataSourcePath, string fileNamePath, bool canAddToToolChest, bool canAddNewLayer, bool canSelectLayer) 
            : base(sourceObject, canEditPath, tooltipText, layersDataSourceObject, createNewLayerDialogViewModel, imageType, subjectPath, layerPath, layersDataSourcePath, canAddToToolChest, canSelectLayer, canAddNewLayer, true)
        {
            // The path is stored as given. It is only read through the property, and nothing in
            // this class checks it.
            FileNamePath = fileNamePath;
        }

        public string FileNamePath { get; }
    }
}
