/*
 * Builds the toolbar for a plain line annotation with four components, in order: subject and layer
 * flyout, composite line style, line endings and highlight. Each component binds to the line model
 * by property name and is gated by IsEditable. The given transaction manager goes to the
 * line-style and line-endings controls.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Core.Localization;
using System.Collections.Generic;
using static Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components.SubjectLayerFlyoutDynamicPropertiesToolbarComponent;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class LineAnnotationDynamicPropertiesToolbar: IDynamicPropertiesToolbar
    {
        public LineAnnotationDynamicPropertiesToolbar(IAnnotationLineModel line, IDocumentModel activeDocument, 
            ITransactionManager transactionManager, bool canAddToToolChest, bool canSelectLayer)
        {
            // These four match the first four entries of the length-measurement toolbar but
            // without its caption, units and totals controls. Here the transaction manager arrives
            // as a parameter rather than from a batch source.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(line, "IsEditable", CoreLoc.Translated.StrLine, new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, line), FlyoutImageType.Line, "Subject", "Layer", "Items",
                    canAddToToolChest, canSelectLayer, !(activeDocument is IStudioSessionDocumentModel), true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(line, "IsEditable", "LineColor", "LineStyle", "LineStyleOptions", "LineOpacity", "LineWeight", transactionManager),
                new LineEndingsDynamicPropertiesToolbarComponent(line, "IsEditable", "LineStartStyle", "LineStartScale", "LineEndStyle", "LineEndScale", "FillColor", true, transactionManager),
                new HighlightDynamicPropertiesToolbarComponent(line, "Highlight", "IsEditable")
            };
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// Not assigned by this class, so it reads null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
