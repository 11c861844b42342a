/*
 * Builds the flag annotation's properties toolbar as a fixed array of seven components: subject
 * and layer flyout, line style, fill style, font picker, font colour, extended text formatting,
 * and flag direction. Shape and direction properties are bound to the flag. Font and text
 * formatting properties are bound to the separate text style model, but each is still given the
 * IsEditable name and, where a slot exists, the flag as an extra argument. Every component that
 * takes a transaction manager receives the same one from the caller.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class FlagAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// textStyleModel is the extended text style, which supplies Justification,
        /// VerticalAlignment, LineHeight and Margin in addition to the basic font properties.
        /// </summary>
        public FlagAnnotationDynamicPropertiesToolbar(IAnnotationFlagModel flag, ITextStyleExtendedModel textStyleModel,
                                                      IDocumentModel activeDocument, ITransactionManager transactionManager,
                                                      bool canAddToToolChest, bool canSelectLayer)
        {
            // Components are exposed in the order of this array. The subject flyout receives
            // canAddToToolChest, canSelectLayer, the studio-session check and a literal true. The
            // font colour picker uses the Flyout colour source. The complex font component
            // receives the flag twice, with the transaction manager between them, followed by two
            // literal false flags.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {     
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(flag, nameof(IAnnotationFlagModel.IsEditable), 
                                                                        CoreLoc.Translated.StrFeatureFlag, new LayersDataSource(activeDocument),
                                                                        new CreateNewLayerDialogViewModel(activeDocument, flag),
                                                                        SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Flag,
                                                                        nameof(IAnnotationFlagModel.Subject), nameof(IAnnotationFlagModel.Layer), nameof(LayersDataSource.Items),
                                                                        canAddToToolChest, canSelectLayer, activeDocument is not IStudioSessionDocumentModel, true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(flag, nameof(IAnnotationFlagModel.IsEditable),
                                                                        nameof(IAnnotationFlagModel.LineColor), nameof(IAnnotationFlagModel.LineStyle), 
                                                                        nameof(IAnnotationFlagModel.LineStyleOptions), nameof(IAnnotationFlagModel.LineOpacity), 
                                                                        nameof(IAnnotationFlagModel.LineWeight), transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(flag, nameof(IAnnotationFlagModel.IsEditable),
                                                                        nameof(IAnnotationFlagModel.FillColor), nameof(IAnnotationFlagModel.FillOpacity), 
                                                                        transactionManager),
                new FontPickerDynamicPropertisToolbarComponent(textStyleModel, nameof(ITextStyleModel.FontItem), nameof(IAnnotationFlagModel.IsEditable), 
                                                               CoreLoc.Translated.StrFont, true, flag),
                new ColorPickerDynamicPropertiesToolbarComponent(textStyleModel, nameof(ITextStyleModel.Color), nameof(IAnnotationFlagModel.IsEditable),
                                                                 CoreLoc.Translated.StrFontColor, flag, transactionManager, false, ColorSourceEnum.Flyout),
                new ComplexFontStyleDynamicPropertiesToolbarComponent(textStyleModel, nameof(IAnnotationFlagModel.IsEditable), nameof(ITextStyleModel.IsBold), 
                                                                      nameof(ITextStyleModel.IsItalic), nameof(ITextStyleModel.IsUnderline), nameof(ITextStyleModel.IsStrikeThrough), 
                                                                      nameof(ITextStyleExtendedModel.Justification), nameof(ITextStyleExtendedModel.VerticalAlignment), nameof(ITextStyleModel.IsSuperScript), 
                                                                      nameof(ITextStyleModel.IsSubscript), nameof(ITextStyleExtendedModel.LineHeight), nameof(ITextStyleExtendedModel.Margin), true, flag, 
                                                                      transactionManager, flag, false, false),
                new FlagDirectionDynamicPropertiesToolbarComponent(flag, nameof(IAnnotationFlagModel.FlagDirection), nameof(IAnnotationFlagModel.IsEditable))
            };
        }

        /// <summary>
        /// Components is fixed at construction, and arrays cannot grow, so any new component has to
        /// be added to the initializer above.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
