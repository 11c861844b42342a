/*
 * Builds the property toolbar for a callout annotation as a fixed, ordered array of components,
 * created once in the constructor and exposed through Components. The callout model supplies the
 * subject, layer, line, line-ending, fill, shape and auto-size controls. A separate text style
 * model supplies the font, size, color and font-style controls, and several of those also receive
 * the callout as a further argument. Each component is told which properties to use by name
 * strings from nameof, so renaming a model member updates the string with it. Every component that
 * takes a transaction manager shares the one instance given to the constructor.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Holds no state beyond its two properties, and everything it shows is decided at
    /// construction, so changing the callout's set of controls means editing the array below.
    /// </summary>
    public class CalloutAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// The canAddToToolChest and canSelectLayer flags go only to the subject and layer flyout.
        /// activeDocument supplies that flyout's layer list and new-layer dialog, and it also
        /// decides the studio-session argument.
        /// </summary>
        public CalloutAnnotationDynamicPropertiesToolbar(IAnnotationCalloutModel callout, ITextStyleExtendedModel textStyleModel, IDocumentModel activeDocument, ITransactionManager transactionManager, bool canAddToToolChest, bool canSelectLayer)
        {
            // The array order is the order Components yields: subject and layer first, then line,
            // line endings, fill, shape and the text controls. The flyout's third-from-last
            // argument is true only when activeDocument is not an IStudioSessionDocumentModel.
            // "Items" is a plain literal rather than a nameof, so it will not follow a rename. The
            // line-ending component gets null for its start style and scale paths, so only the end
            // style, scale and color are bound. The shape, auto-size box, font picker, font size
            // and auto-size text components are built without the transaction manager.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.IsEditable),
                    CoreLoc.Translated.StrFeatureCallout,
                    new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, callout),
                    SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Callout,
                    nameof(IAnnotationMarkupModel.Subject),
                    nameof(ILayerable.Layer),
                    "Items",
                    canAddToToolChest,
                    canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel),
                    true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.IsEditable),
                    nameof(IAnnotationCalloutModel.LineColor),
                    nameof(IAnnotationCalloutModel.LineStyle),
                    nameof(IAnnotationCalloutModel.LineStyleOptions),
                    nameof(IAnnotationCalloutModel.LineOpacity),
                    nameof(IAnnotationCalloutModel.LineWeight),
                    transactionManager),
                new LineEndingsDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.IsEditable),
                    startStylePath:null,
                    startScalePath:null,
                    nameof(IAnnotationCalloutModel.LineEndStyle),
                    nameof(IAnnotationCalloutModel.LineEndScale),
                    nameof(IAnnotationCalloutModel.LineEndColor),
                    false,
                    transactionManager
                    ),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.IsEditable),
                    nameof(IAnnotationCalloutModel.FillColor),
                    nameof(IAnnotationCalloutModel.FillOpacity),
                    transactionManager),
                new ShapeDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.Shape),
                    nameof(IAnnotationCalloutModel.IsEditable)
                    ),
                new AutoSizeTextBoxDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.IsEditable),
                    nameof(IAnnotationCalloutModel.AutoSizeText),
                    callout),
                new FontPickerDynamicPropertisToolbarComponent(
                    textStyleModel,
                    nameof(ITextStyleExtendedModel.FontItem),
                    nameof(ITextStyleExtendedModel.IsEditable),
                    CoreLoc.Translated.StrFont,
                    true,
                    callout),
                new FontSizeDynamicToolbarComponent(
                    textStyleModel,
                    nameof(ITextStyleExtendedModel.Size),
                    nameof(ITextStyleExtendedModel.IsEditable),
                    CoreLoc.Translated.StrFontSize,
                    true,
                    nameof(IAnnotationCalloutModel.AutoSizeText),
                    callout,
                    callout),
                new AutoSizeTextDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.AutoSizeText),
                    nameof(IAnnotationCalloutModel.IsEditable)),
                new ColorPickerDynamicPropertiesToolbarComponent(
                    textStyleModel,
                    nameof(ITextStyleExtendedModel.Color),
                    nameof(ITextStyleExtendedModel.IsEditable),
                    CoreLoc.Translated.StrFontColor,
                    textStyleModel,
                    transactionManager,
                    false,
                    Revu.Model.Core.Enums.ColorSourceEnum.DocumentColors),
                new ComplexFontStyleDynamicPropertiesToolbarComponent(
                    textStyleModel, 
                    nameof(ITextStyleExtendedModel.IsEditable),
                    nameof(ITextStyleExtendedModel.IsBold),
                    nameof(ITextStyleExtendedModel.IsItalic), 
                    nameof(ITextStyleExtendedModel.IsUnderline), 
                    nameof(ITextStyleExtendedModel.IsStrikeThrough), 
                    nameof(ITextStyleExtendedModel.Justification),
                    nameof(ITextStyleExtendedModel.VerticalAlignment), 
                    nameof(ITextStyleExtendedModel.IsSuperScript), 
                    nameof(ITextStyleExtendedModel.IsSubscript), 
                    nameof(ITextStyleExtendedModel.LineHeight), 
                    nameof(ITextStyleExtendedModel.Margin),
                    true,  
                    callout, 
                    transactionManager,
                    callout,
                    true,
                    true),
            };
        }

        /// <summary>
        /// Returns the array built in the constructor, not a copy of it.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
