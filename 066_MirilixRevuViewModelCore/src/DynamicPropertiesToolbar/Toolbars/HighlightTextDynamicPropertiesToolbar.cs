/*
 * Builds a three-component toolbar for text highlight annotations: a subject and layer flyout, a
 * colour picker on LineColor with its colour source set to Disabled, and an opacity control on
 * LineOpacity. The colour and opacity components write through the transaction manager supplied by
 * the caller.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class HighlightTextDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public HighlightTextDynamicPropertiesToolbar(IAnnotationHighlightModel highlight, IDocumentModel activeDocument,
                                                     ITransactionManager transactionManager,
                                                     bool canAddToToolChest, bool canSelectLayer)
        {
            // The flyout's trailing arguments are a literal false, canAddToToolChest,
            // canSelectLayer and a literal true. They are positional booleans, so swapping two of
            // them still compiles but changes behaviour. The highlight's colour and transparency
            // are edited through its line properties rather than through fill properties.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(highlight, nameof(IAnnotationHighlightModel.IsEditable), 
                                                                        CoreLoc.Translated.StrTextHighlight, new LayersDataSource(activeDocument),
                                                                        new CreateNewLayerDialogViewModel(activeDocument, highlight),
                                                                        SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.TextHighlight,
                                                                        nameof(IAnnotationHighlightModel.Subject), nameof(IAnnotationHighlightModel.Layer), nameof(LayersDataSource.Items),
                                                                        false, canAddToToolChest, canSelectLayer, true),
                new ColorPickerDynamicPropertiesToolbarComponent(highlight, nameof(IAnnotationHighlightModel.LineColor), nameof(IAnnotationHighlightModel.IsEditable),
                                                                  CoreLoc.Translated.StrBlendModeColor, highlight, transactionManager, false, ColorSourceEnum.Disabled),
                new OpacityDynamicPropertiesToolbarComponent(highlight, nameof(IAnnotationHighlightModel.LineOpacity), nameof(IAnnotationHighlightModel.IsEditable),
                                                              CoreLoc.Translated.StrOpacity, transactionManager),
            };
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
