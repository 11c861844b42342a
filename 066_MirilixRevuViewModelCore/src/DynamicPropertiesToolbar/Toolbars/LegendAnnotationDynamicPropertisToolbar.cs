/*
 * Builds the toolbar for a legend annotation as an ordered list of components bound to the legend
 * model. The controls cover the subject, source pages and layer, the fonts for title, headers and
 * cells, symbol scale, opacity, line colour, table style, line weight and fill. Section labels are
 * separate text components placed just before the controls they name. The range of the
 * symbol-scale control comes from a static value that an entitlement check sets once.
 */
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using System.Collections.Generic;
using static Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components.SubjectLayerFlyoutDynamicPropertiesToolbarComponent;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class LegendAnnotationDynamicPropertisToolbar: IDynamicPropertiesToolbar
    {
        public LegendAnnotationDynamicPropertisToolbar(IAnnotationLegendModel legend, IDocumentModel activeDocument, ITransactionManager transactionManager, bool canAddToToolChest, bool canSelectLayer)
        {
            // List order is display order; moving an entry away from the text label above it
            // separates the label from its control.
            Components = new List<BaseDynamicPropertiesToolbarComponent>
            {
                new SubjectSourcePagesLayerDynamicPropertiesToolbarComonent(legend, "IsEditable", CoreLoc.Translated.StrFeatureMarkupLegend, new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, legend), FlyoutImageType.Legend, "Subject", "SourcePagesType", "CustomSourcePages", "Layer", "Items",
                    canAddToToolChest, canSelectLayer, !(activeDocument is IStudioSessionDocumentModel)),
                new FontPickerDynamicPropertisToolbarComponent(legend, "Font", "IsEditable", CoreLoc.Translated.StrFont, false, legend),
                new ColorPickerDynamicPropertiesToolbarComponent(legend, "FontColor", "IsEditable", CoreLoc.Translated.StrFontColor, legend, transactionManager, false, ColorSourceEnum.Font),
                new LegendTitleDynamicPropertiesToolbarComponent(legend, "IsEditable",
                    "Title", "ShowTitle", "TitleFontSize", "IsTitleBold", "IsTitleItalic", "IsTitleUnderline", "IsTitleStrikeThrough"),
                new LegendColumnStyleDynamicPropertiesToolbarComponent(legend, "IsEditable",
                    "ColumnHeaderFontSize", "IsColumnHeaderBold","IsColumnHeaderItalic","IsColumnHeaderUnderline","IsColumnHeaderStrikeThrough", "ShowColumnHeaders", "DescriptionDisplay"),
                new LegendCellStyleDynamicPropertiesToolbarComponent(legend, "IsEditable",
                    "CellFontSize", "CellHorizontalAlignment", "IsCellBold", "IsCellItalic","IsCellUnderline","IsCellStrikeThrough", "Margin", transactionManager),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrSymbolsColon", "IsEditable", legend),
                new NumUpDownDynamicPropertiesToolbarComponent(legend, "SymbolScale", "IsEditable", CoreLoc.Translated.StrSymbolSizeColon, 0, _maxValue, 10, false, 0, transactionManager, "{0}%"),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrOpacityColon", "IsEditable", legend),
                new OpacityDynamicPropertiesToolbarComponent(legend, "Opacity", "IsEditable", CoreLoc.Translated.StrOpacity, transactionManager),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrLineColon", "IsEditable", legend),
                new ColorPickerDynamicPropertiesToolbarComponent(legend, "LineColor", "IsEditable", CoreLoc.Translated.StrLineColor, legend, transactionManager),
                new LegendTableStyleDynamicPropertiesToolbarComponent(legend, "TableStyle", "IsEditable", CoreLoc.Translated.StrTableStyle),
                new LineThicknessDynamicProperitesToolbarComponent(legend, "LineWeight", "IsEditable", CoreLoc.Translated.StrLineWeight, transactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(legend, "IsEditable", "FillColor", "FillOpacity", transactionManager)
            };
        }

        /// <summary>
        /// A static initializer runs once per application domain, so the entitlement is read once.
        /// A later change to the feature flag does not alter this value for toolbars built
        /// afterwards.
        /// </summary>
        private static decimal _maxValue = UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("Collaboration.MarkupProperties") ? 5000.0M : 1.0M;

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
