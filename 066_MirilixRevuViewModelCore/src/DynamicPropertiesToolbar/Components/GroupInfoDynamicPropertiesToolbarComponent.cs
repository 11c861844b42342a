/*
 * A group-info flyout component built on the subject/label/layer flyout. It forwards every
 * constructor argument to the base unchanged. The constructor requires an IAnnotationGroupModel as
 * the source, and HasLabel is worked out from that model.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class GroupInfoDynamicPropertiesToolbarComponent : SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent
    {
        public GroupInfoDynamicPropertiesToolbarComponent(IAnnotationGroupModel sourceObject, string canEditPath, string tooltipText, 
            LayersDataSource layersDataSourceObject, ICreateNewLayerDialogViewModel createNewLayerDialogViewModel, 
            FlyoutImageType imageType, string subjectPath, string layerPath, string layersDataSourcePath, string labelPath, 
            bool canAddToToolChest, bool canSelectLayer, bool canAddNewLayer) 
            : base(sourceObject, canEditPath, tooltipText, layersDataSourceObject, createNewLayerDialogViewModel, imageType, subjectPath, layerPath, layersDataSourcePath, labelPath, canAddToToolChest, canSelectLayer, canAddNewLayer) { }

        /// <summary>
        /// Re-evaluated on each read, so it follows the group's current GroupParentMarkupRoot. It
        /// is true only when that root implements ILabelable; a null root gives false.
        /// </summary>
        public bool HasLabel => (SourceObject as IAnnotationGroupModel).GroupParentMarkupRoot is ILabelable;
    }
}
