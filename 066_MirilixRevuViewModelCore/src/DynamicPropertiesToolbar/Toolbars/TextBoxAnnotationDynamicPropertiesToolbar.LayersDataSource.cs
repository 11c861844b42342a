/*
 * Assembles the property editors for a text box annotation as a fixed array of ten components
 * split between two sources. The annotation model drives the subject, layer, line, fill, shape and
 * sizing settings, while textStyleModel drives the font, size, colour and style settings. Every
 * component is handed the name of the IsEditable property along with the names of the properties
 * it edits. The four components that change line, fill, font colour and font style also receive
 * transactionManager. Construction is the only step; after that, Components is only read.
 */
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Nothing in the class reassigns Components after construction, so showing a different text
    /// box or style model takes a new instance.
    /// </summary>
    public class TextBoxAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// canAddToToolChest and canSelectLayer reach only the subject and layer flyout.
        /// activeDocument feeds that flyout's layer source, its new-layer dialog and a type test.
        /// </summary>
        public TextBoxAnnotationDynamicPropertiesToolbar(IAnnotationTextBoxModel textbox,
                                                            ITextStyleExtendedModel textStyleModel,
                                                            IDocumentModel activeDocument,
                                                            ITransactionManager transactionManager,
                                                            bool canAddToToolChest,
                                                            bool canSelectLayer)
        {
            // The test !(activeDocument is IStudioSessionDocumentModel) gives false for a studio
            // session document and true for any other document, including a null reference, since
            // is yields false for null. The text box reaches the auto-size, font size and font
            // style components twice, once as the edited source and again as a later argument.
            // Unlike TypeWriterAnnotationDynamicPropertiesToolbar, this array also adds a separate
            // AutoSizeText toggle component. Property names go in either as strings or through
            // nameof, and only the nameof ones are checked by the compiler.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(textbox, 
                                                                        "IsEditable",
                                                                        CoreLoc.Translated.StrTextBox2,
                                                                        new LayersDataSource(activeDocument),
                                                                        new CreateNewLayerDialogViewModel(activeDocument, textbox),
                                                                        SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.TextBox,
                                                                        "Subject",
                                                                        "Layer",
                                                                        "Items",
                                                                        canAddToToolChest,
                                                                        canSelectLayer,
                                                                        !(activeDocument is IStudioSessionDocumentModel),
                                                                        true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(textbox,
                                                                            "IsEditable",
                                                                            "LineColor",
                                                                            "LineStyle",
                                                                            "LineStyleOptions",
                                                                            "LineOpacity",
                                                                            "LineWeight",
                                                                            transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(textbox,
                                                                            "IsEditable",
                                                                            "FillColor",
                                                                            "FillOpacity",
                                                                            transactionManager),
                new
                    ShapeDynamicPropertiesToolbarComponent(
                        textbox,
                        "Shape", 
                        "IsEditable"),
                new AutoSizeTextBoxDynamicPropertiesToolbarComponent(
                        textbox,
                        "IsEditable", 
                        nameof(IAnnotationTextBoxModel.AutoSizeText), 
                        textbox),
                new FontPickerDynamicPropertisToolbarComponent(
                        textStyleModel,
                        "FontItem", 
                        "IsEditable", 
                        CoreLoc.Translated.StrFont,
                        true,
                        textbox),
                new FontSizeDynamicToolbarComponent(
                        textStyleModel,
                        "Size", 
                        "IsEditable", 
                        CoreLoc.Translated.StrFontSize,
                        true,
                        "AutoSizeText", 
                        textbox,
                        textbox),
                new AutoSizeTextDynamicPropertiesToolbarComponent(textbox,
                        nameof(IAnnotationTextBoxModel.AutoSizeText),
                        nameof(IAnnotationTextBoxModel.IsEditable)),
                new
                    ColorPickerDynamicPropertiesToolbarComponent(
                        textStyleModel,
                        "Color",
                        "IsEditable",
                        CoreLoc.Translated.StrFontColor,
                        textStyleModel,
                        transactionManager),
                new
                    ComplexFontStyleDynamicPropertiesToolbarComponent(
                                        textStyleModel,
                                        "IsEditable",
                                        "IsBold", 
                                        "IsItalic", 
                                        "IsUnderline",
                                        "IsStrikeThrough",
                                        "Justification",
                                        "VerticalAlignment", 
                                        "IsSuperScript",
                                        "IsSubscript",
                                        "LineHeight", 
                                        "Margin", 
                                        true, 
                                        textbox,
                                        transactionManager,
                                        textbox, true, true)
            };
        }

        /// <summary>
        /// Assigned only in the constructor, so the ten components and their order stay fixed for
        /// the life of the toolbar, and array order is enumeration order.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
