/*
 * Builds the property toolbar for a typewriter annotation using the same component set as the text
 * box toolbar, with three differences. There is no separate auto-size text component. The
 * auto-size text box component receives only the annotation and its IsEditable name. The font
 * colour picker names the typewriter, not the text style model, as its subject. Box-level
 * properties bind to the typewriter, and character formatting binds to the text style model. All
 * components are created once in the constructor.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class TypeWriterAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Takes the same parameters as the text box toolbar. The two permission flags reach only
        /// the subject and layer flyout, and activeDocument provides its layers and the new-layer
        /// dialog.
        /// </summary>
        public TypeWriterAnnotationDynamicPropertiesToolbar(IAnnotationTypeWriterModel typeWriter, ITextStyleExtendedModel textStyleModel, IDocumentModel activeDocument, ITransactionManager transactionManager, bool canAddToToolChest, bool canSelectLayer)
        {
            // canSelectSubject is false for studio session documents and capture image PDFs. The
            // font size component gets its auto-size property as the literal string AutoSizeText
            // rather than through nameof, so the compiler does not check that name against the
            // typewriter model. The font style component's trailing arguments are named, which
            // keeps the typewriter in the annotation and auto-sizable slots.
            this.Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(typeWriter, nameof(typeWriter.IsEditable), CoreLoc.Translated.StrTypewriter, new LayersDataSource(activeDocument), new CreateNewLayerDialogViewModel(activeDocument, typeWriter), SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.TypeWriter, subjectProperty: nameof(typeWriter.Subject), layerProperty: nameof(typeWriter.Layer), collectionProperty: nameof(typeWriter.Items), canAddToToolChest: canAddToToolChest, canSelectLayer: canSelectLayer, canSelectSubject: !(activeDocument is IStudioSessionDocumentModel) && !activeDocument.IsCaptureImagePdf),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(typeWriter, nameof(typeWriter.IsEditable), nameof(typeWriter.LineColor), nameof(typeWriter.LineStyle), nameof(typeWriter.LineStyleOptions), nameof(typeWriter.LineOpacity), nameof(typeWriter.LineWeight), transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(typeWriter, nameof(typeWriter.IsEditable), nameof(typeWriter.FillColor), nameof(typeWriter.FillOpacity), transactionManager),
                new ShapeDynamicPropertiesToolbarComponent(typeWriter, nameof(typeWriter.Shape), nameof(typeWriter.IsEditable)),
                new AutoSizeTextBoxDynamicPropertiesToolbarComponent(typeWriter,nameof(typeWriter.IsEditable)),
                new FontPickerDynamicPropertisToolbarComponent(textStyleModel, nameof(textStyleModel.FontItem), nameof(textStyleModel.IsEditable), CoreLoc.Translated.StrFont, isEnabledBinding: true, textboxAnnotation: typeWriter),
                new FontSizeDynamicToolbarComponent(textStyleModel, nameof(textStyleModel.Size), nameof(textStyleModel.IsEditable), CoreLoc.Translated.StrFontSize, isEnabledBinding: true, autoSizeTextProp: "AutoSizeText", textboxAnnotation: typeWriter, autoSizableAnnotationBase: typeWriter),
                new ColorPickerDynamicPropertiesToolbarComponent(textStyleModel, nameof(textStyleModel.Color), nameof(textStyleModel.IsEditable), CoreLoc.Translated.StrFontColor, subject: typeWriter, colorSource: ColorSourceEnum.FontColor, transactionManager:transactionManager),
                new ComplexFontStyleDynamicPropertiesToolbarComponent(
                    textStyleModel,
                    nameof(textStyleModel.IsEditable),
                    nameof(textStyleModel.IsBold),
                    nameof(textStyleModel.IsItalic),
                    nameof(textStyleModel.IsUnderline),
                    nameof(textStyleModel.IsStrikeThrough),
                    nameof(textStyleModel.Justification),
                    nameof(textStyleModel.VerticalAlignment),
                    nameof(textStyleModel.IsSuperScript),
                    nameof(textStyleModel.IsSubscript),
                    nameof(textStyleModel.LineHeight),
                    nameof(textStyleModel.Margin),
                    true,
                    textboxAnnotation: typeWriter,
                    transactionManager: transactionManager,
                    autoSizableAnnotationBase: typeWriter, freeformTextEnabled: true)
            };
        }

        /// <summary>
        /// Returns the constructor's array, in the order the components were listed.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
