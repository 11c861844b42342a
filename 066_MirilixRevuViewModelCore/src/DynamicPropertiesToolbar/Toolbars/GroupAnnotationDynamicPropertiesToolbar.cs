/*
 * Builds the properties toolbar for a group of annotations by treating the group's leaf markup
 * children as a multi-selection. It creates a security view model over those children and
 * registers it in the inherited disposable list. It then adds a group info component bound to the
 * group itself, and lets the base class's LoadCommonComponents append the shared components for
 * the children. The security view model has to exist before LoadCommonComponents runs because it
 * is passed in as an argument.
 */
#region

using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;

#endregion

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class GroupAnnotationDynamicPropertiesToolbar : BaseMultiSelectDynamicPropertiesToolbar
    {
        public GroupAnnotationDynamicPropertiesToolbar(IAnnotationGroupModel? group,
                                                       ITextStyleModel? textStyleModel,
                                                       IDocumentModel? activeDocument,
                                                       IBatchDataManager? batchManager,
                                                       IDocumentModel? batchSource,
                                                       IMeasurementTotalsViewModel? measurementTotals,
                                                       bool canAddToToolChest,
                                                       bool canSelectLayer)
        {
            // The leaf markup children are read once and used for both the security view model and
            // the common components, so both work on the same set.
            var childrenMasked = group.ChildrenLeafNodesMarkupOnly;
            var dynamicComponents = new List<BaseDynamicPropertiesToolbarComponent>();

            var securityViewModel = new SecurityViewModel(childrenMasked, batchManager, activeDocument);
            // Adding the view model to the inherited _disposableViewModels list leaves its
            // lifetime to the base class rather than to this constructor.
            _disposableViewModels.Add(securityViewModel);

            // Label is bound through the path "GroupParentMarkupRoot.Label", so the label shown is
            // that of the group's parent markup root. Subject and Layer are named through the
            // IAnnotationMarkupModel and ILayerable interfaces, and IsEditable through IEditable.
            // Group info is added first, so it comes before every common component.
            dynamicComponents.Add(new GroupInfoDynamicPropertiesToolbarComponent(group,
                                                                                 nameof(IEditable.IsEditable),
                                                                                 CoreLoc.Translated.StrFeatureGroup,
                                                                                 new LayersDataSource(activeDocument),
                                                                                 new CreateNewLayerDialogViewModel(activeDocument, group),
                                                                                 SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Group,
                                                                                 nameof(IAnnotationMarkupModel.Subject),
                                                                                 nameof(ILayerable.Layer),
                                                                                 nameof(LayersDataSource.Items),
                                                                                 nameof(IAnnotationGroupModel.GroupParentMarkupRoot) + "." + nameof(ILabelable.Label),
                                                                                 canAddToToolChest,
                                                                                 canSelectLayer,
                                                                                 activeDocument is not IStudioSessionDocumentModel));

            LoadCommonComponents(childrenMasked, dynamicComponents, securityViewModel, batchManager, batchSource, textStyleModel, measurementTotals);

            // Components is assigned only after LoadCommonComponents, so it exposes the complete
            // list.
            Components = dynamicComponents;
        }
    }
}
