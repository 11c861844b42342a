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
    /// <summary>
    /// Toolbar for a single selected arrow: subject and layer flyout, composite line style, line
    /// endings and highlight, as for a line.
    /// </summary>
    public class ArrowAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public ArrowAnnotationDynamicPropertiesToolbar(IAnnotationArrowModel arrow, IDocumentModel activeDocument,
            ITransactionManager transactionManager, bool canAddToToolChest, bool canSelectLayer)
        {
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(arrow, "IsEditable", CoreLoc.Translated.StrArrow, new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, arrow), FlyoutImageType.Arrow, "Subject", "Layer", "Items",
                    canAddToToolChest, canSelectLayer, !(activeDocument is IStudioSessionDocumentModel), true),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(arrow, "IsEditable", "LineColor", "LineStyle", "LineStyleOptions", "LineOpacity", "LineWeight", transactionManager),
                new LineEndingsDynamicPropertiesToolbarComponent(arrow, "IsEditable", "LineStartStyle", "LineStartScale", "LineEndStyle", "LineEndScale", "FillColor", true, transactionManager),
                new HighlightDynamicPropertiesToolbarComponent(arrow, "Highlight", "IsEditable")
            };
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
