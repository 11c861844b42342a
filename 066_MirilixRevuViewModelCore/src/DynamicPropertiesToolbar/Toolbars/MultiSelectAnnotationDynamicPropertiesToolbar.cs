/*
 * Builds the toolbar shown when several annotations are selected. First comes an info component
 * over the selection including groups, backed by a security view model and a multi-select info
 * view model kept in the inherited disposable list. It then flattens groups into their leaf
 * markups and passes that list to the inherited LoadCommonComponents, which adds the shared
 * property controls after the info component. Disable later walks the disposable list to switch
 * off line-style view models.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Core.Localization;
using System.Collections.Generic;
using static Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components.MultiSelectInfoDynamicPropertiesToolbarComponent;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class MultiSelectAnnotationDynamicPropertiesToolbar: BaseMultiSelectDynamicPropertiesToolbar
    {
        /// <summary>
        /// The two sequences serve different consumers. Security and flattening use annotations,
        /// while the info view model uses annotationsWithGroups.
        /// </summary>
        public MultiSelectAnnotationDynamicPropertiesToolbar(IEnumerable<IAnnotationModel> annotations, IEnumerable<IAnnotationModel> annotationsWithGroups,
            ITextStyleModel textStyleModel, IDocumentModel activeDocument, IBatchDataManager batchManager, IDocumentModel batchSource, IMeasurementTotalsViewModel measurementTotals)
        {
            var components = new List<BaseDynamicPropertiesToolbarComponent>();

            // MultiSelectInfo is the only component that works with groups.

            var securityViewModel = new SecurityViewModel(annotations, batchManager, activeDocument);
            _disposableViewModels.Add(securityViewModel);

            // The security view model built above is shared with this view model and later with
            // LoadCommonComponents, so both see one security state.
            var multiselectInfoViewModel = new MultiSelectInfoViewModel(annotationsWithGroups, securityViewModel, batchManager, batchSource);
            _disposableViewModels.Add(multiselectInfoViewModel);
            components.Add(new MultiSelectInfoDynamicPropertiesToolbarComponent(multiselectInfoViewModel, "IsEditable",
                CoreLoc.Translated.StrAnnotations, "Subject", "Label", "HasLabels", "Layer", new LayersDataSource(activeDocument),
                new CreateNewLayerDialogViewModel(activeDocument, multiselectInfoViewModel), "Items", "TypeCounts", "TotalAnnotations",
                !(activeDocument is IStudioSessionDocumentModel)));

            // Each group is replaced by its leaf markups, and other annotations are kept as they
            // are. For example, a group holding three leaf markups plus one line gives four
            // entries. Duplicates are not removed.
            var annotationsWithChildren = new List<IAnnotationModel>();
            foreach (var annotation in annotations)
            {
                if (annotation is IAnnotationGroupModel)
                    annotationsWithChildren.AddRange((annotation as IAnnotationGroupModel).ChildrenLeafNodesMarkupOnly);
                else
                    annotationsWithChildren.Add(annotation);
            }

            // Called after the info component is added, so that component stays first in the list.
            LoadCommonComponents(annotationsWithChildren, components, securityViewModel, batchManager, batchSource, textStyleModel, measurementTotals);

            Components = components;
        }

        /// <summary>
        /// Sets IsEnabled to false only on entries that are LineStyleableViewModel and leaves every
        /// other entry unchanged. It runs no dispose and can be called more than once.
        /// </summary>
        public void Disable()
        {
            foreach (var disposable in _disposableViewModels)
            {
                if (disposable is LineStyleableViewModel lineStyleableViewModel)
                    lineStyleableViewModel.IsEnabled = false;
            }
        }
    }
}
