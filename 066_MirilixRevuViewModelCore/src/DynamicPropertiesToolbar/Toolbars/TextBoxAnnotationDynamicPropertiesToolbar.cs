/*
 * Builds the property toolbar for a text box annotation. It is a fixed array of components, each
 * bound by property name either to the annotation itself or to a separate text style model.
 * Together they cover subject and layer, border line, fill, shape, auto-sizing, font family, size
 * and colour, and detailed font styling. Every component is also given the name of an IsEditable
 * property alongside its value properties. Several components receive the transaction manager for
 * the changes they make. The array is built once in the constructor and is not replaced
 * afterwards.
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
    public class TextBoxAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// The textbox supplies the box-level properties: subject, layer, line, fill, shape and
        /// auto-size. The textStyleModel supplies the character formatting. canAddToToolChest and
        /// canSelectLayer are passed only to the subject and layer flyout. activeDocument feeds
        /// that flyout's layer list and new-layer dialog, and also decides whether the subject can
        /// be chosen.
        /// </summary>
        public TextBoxAnnotationDynamicPropertiesToolbar(IAnnotationTextBoxModel textbox, ITextStyleExtendedModel textStyleModel, IDocumentModel activeDocument, ITransactionManager transactionManager, bool canAddToToolChest, bool canSelectLayer)
        {
            // canSelectSubject is false when the active document is a studio session document or a
            // capture image PDF. For example, a text box in a studio session gets false even if
            // the document is not a capture image. Property names come from nameof, so renaming a
            // model member either updates the component or fails to compile. Here the colour
            // picker's subject is the text style model, while the font picker, font size and font
            // style components also receive the textbox as the annotation they affect.
            this.Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(textbox, nameof(textbox.IsEditable), CoreLoc.Translated.StrTextBox2, new LayersDataSource(activeDocument), new CreateNewLayerDialogViewModel(activeDocument, textbox), SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.TextBox, subjectProperty: nameof(textbox.Subject), layerProperty: nameof(textbox.Layer), collectionProperty: nameof(textbox.Items), canAddToToolChest: canAddToToolChest, canSelectLayer: canSelectLayer, canSelectSubject: !(activeDocument is IStudioSessionDocumentModel) && !activeDocument.IsCaptureImagePdf),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(textbox, nameof(textbox.IsEditable), nameof(textbox.LineColor), nameof(textbox.LineStyle), nameof(textbox.LineStyleOptions), nameof(textbox.LineOpacity), nameof(textbox.LineWeight), transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(textbox, nameof(textbox.IsEditable), nameof(textbox.FillColor), nameof(textbox.FillOpacity), transactionManager),
                new ShapeDynamicPropertiesToolbarComponent(textbox, nameof(textbox.Shape), nameof(textbox.IsEditable)),
                new AutoSizeTextBoxDynamicPropertiesToolbarComponent(textbox, nameof(textbox.IsEditable), nameof(textbox.AutoSizeText), textbox),
                new FontPickerDynamicPropertisToolbarComponent(textStyleModel, nameof(textStyleModel.FontItem), nameof(textStyleModel.IsEditable), CoreLoc.Translated.StrFont, isEnabledBinding: true, textboxAnnotation: textbox),
                new FontSizeDynamicToolbarComponent(textStyleModel, nameof(textStyleModel.Size), nameof(textStyleModel.IsEditable), CoreLoc.Translated.StrFontSize, isEnabledBinding: true, autoSizeTextProp: nameof(textbox.AutoSizeText), textboxAnnotation: textbox, autoSizableAnnotationBase:textbox),
                new AutoSizeTextDynamicPropertiesToolbarComponent(textbox,nameof(textbox.AutoSizeText),nameof(textbox.IsEditable)),
                new ColorPickerDynamicPropertiesToolbarComponent(textStyleModel, nameof(textStyleModel.Color), nameof(textStyleModel.IsEditable), CoreLoc.Translated.StrFontColor, subject: textStyleModel, colorSource: ColorSourceEnum.FontColor, transactionManager:transactionManager),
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
                    textbox,
                    transactionManager,
                    textbox,
                    true,
                    true)
            };
        }

        /// <summary>
        /// Returns the array built in the constructor, so callers see the components in the order
        /// they were listed there.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
