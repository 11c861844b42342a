/*
 * Builds the four property controls for a plain polyline annotation: a subject and layer flyout,
 * line style, line endings and highlight. There are no caption, units, font or totals controls.
 * The caller passes the transaction manager directly instead of taking it from a batch source
 * document.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class PolylineAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// AddOns is never assigned here and stays null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
        /// <summary>
        /// line is the model that every component reads and edits through the named members.
        /// activeDocument only feeds the layer list, the new-layer dialog and the studio-session
        /// check behind the flyout's last-but-one flag.
        /// </summary>
        public PolylineAnnotationDynamicPropertiesToolbar(IAnnotationPolylineModel line, IDocumentModel activeDocument, ITransactionManager transactionManager, bool canAddToToolChest, bool canSelectLayer)
        {
            // A fixed array is enough because nothing is inserted or appended conditionally. This
            // flyout variant takes no label member and has an extra trailing true. The line style
            // and line endings components share the single transactionManager.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    line,
                    "IsEditable",
                    CoreLoc.Translated.StrPolyline,
                    new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, line),
                    SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.PolyLine,
                    "Subject",
                    "Layer",
                    "Items",
                    canAddToToolChest,
                    canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel),
                    true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    line,
                    "IsEditable",
                    "LineColor",
                    "LineStyle",
                    "LineStyleOptions",
                    "LineOpacity",
                    "LineWeight",
                    transactionManager
                    ),
                new LineEndingsDynamicPropertiesToolbarComponent(line, "IsEditable", "LineStartStyle", "LineStartScale", "LineEndStyle", "LineEndScale", "FillColor", true, transactionManager),
                new HighlightDynamicPropertiesToolbarComponent(line, "Highlight", "IsEditable")
            };
        }
    }
}
