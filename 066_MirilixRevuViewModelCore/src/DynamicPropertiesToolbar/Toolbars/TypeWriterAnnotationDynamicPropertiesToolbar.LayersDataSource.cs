/*
 * Assembles the property editors for a typewriter annotation as a fixed array of nine components.
 * The annotation model supplies the subject, layer, line, fill, shape and box settings, and
 * textStyleModel supplies the font, size, colour and style settings. Each component is given the
 * IsEditable property name alongside the names of the properties it handles. The line, fill, font
 * colour and font style components also share transactionManager. The layout mirrors
 * TextBoxAnnotationDynamicPropertiesToolbar but has no separate AutoSizeText toggle and passes
 * different trailing arguments to several components.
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
    /// Components is never reassigned after construction, so a different typewriter annotation or
    /// style model needs a fresh toolbar instance.
    /// </summary>
    public class TypeWriterAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// activeDocument feeds the flyout's LayersDataSource and its
        /// CreateNewLayerDialogViewModel. It also feeds a test that passes false to the flyout when
        /// the document is an IStudioSessionDocumentModel and true for anything else, null
        /// included. canAddToToolChest and canSelectLayer go to the flyout alone.
        /// </summary>
        public TypeWriterAnnotationDynamicPropertiesToolbar(IAnnotationTypeWriterModel typeWriter,
            ITextStyleExtendedModel textStyleModel,
            IDocumentModel activeDocument,
                                                            ITransactionManager transactionManager,
                                                            bool canAddToToolChest,
                                                            bool canSelectLayer)
        {
            // The flyout is given the Subject, Layer and Items property names and the TypeWriter
            // image type. The auto-size box component receives null for its last two arguments,
            // where the text box toolbar passes nameof(AutoSizeText) and the text box. The font
            // size component still gets the AutoSizeText name, with typeWriter passed twice. The
            // colour picker receives typeWriter as its fifth argument rather than the style model,
            // and the font style component ends with false, true instead of true, true. What these
            // values change is decided inside those components.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(typeWriter,
                                                                        "IsEditable",
                                                                        CoreLoc.Translated.StrTypewriter,
                                                                        new LayersDataSource(activeDocument),
                                                                        new CreateNewLayerDialogViewModel(activeDocument, typeWriter),
                                                                        SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.TypeWriter,
                                                                        "Subject",
                                                                        "Layer",
                                                                        "Items",
                                                                        canAddToToolChest,
                                                                        canSelectLayer,
                                                                        !(activeDocument is IStudioSessionDocumentModel),
                                                                        true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(typeWriter,
                                                                            "IsEditable",
                                                                            "LineColor",
                                                                            "LineStyle",
                                                                            "LineStyleOptions",
                                                                            "LineOpacity",
                                                                            "LineWeight",
                                                                            transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(typeWriter,
                                                                            "IsEditable",
                                                                            "FillColor",
                                                                            "FillOpacity",
                                                                            transactionManager),
                new ShapeDynamicPropertiesToolbarComponent(typeWriter,
                                                            "Shape",
                                                            "IsEditable"),
                new AutoSizeTextBoxDynamicPropertiesToolbarComponent(typeWriter,
                                                                        "IsEditable",
                                                                        null,
                                                                        null),
                new FontPickerDynamicPropertisToolbarComponent(
                                                                textStyleModel,
                                                                "FontItem",
                                                                "IsEditable",
                                                                CoreLoc.Translated.StrFont,
                                                                true, 
                                                                typeWriter),
                new FontSizeDynamicToolbarComponent(textStyleModel,
                        "Size",
                        "IsEditable",
                        CoreLoc.Translated.StrFontSize,
                        true,
                        "AutoSizeText",
                        typeWriter,
                        typeWriter),
                new
                    ColorPickerDynamicPropertiesToolbarComponent(
                        textStyleModel,
                        "Color",
                        "IsEditable",
                        CoreLoc.Translated.StrFontColor,
                        typeWriter,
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
                                                                    typeWriter,
                                                                    transactionManager,
                                                                    typeWriter, false,true)
            };
        }

        /// <summary>
        /// Set once in the constructor; enumeration yields the nine components in array order,
        /// starting with the subject and layer flyout and ending with the font style component.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
