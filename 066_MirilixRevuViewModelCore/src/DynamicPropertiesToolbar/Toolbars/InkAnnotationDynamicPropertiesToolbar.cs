/*
 * Builds the fixed toolbar for one ink annotation: a subject and layer flyout, a line label, then
 * line colour, opacity and thickness controls. Each component binds to the ink model by
 * property-name strings and is gated by its IsEditable property. The colour, opacity and thickness
 * controls also take the transaction manager.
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
    public class InkAnnotationDynamicPropertiesToolbar: IDynamicPropertiesToolbar
    {
        public InkAnnotationDynamicPropertiesToolbar(IAnnotationInkModel ink, IDocumentModel activeDocument, ITransactionManager transactionManager, bool canAddToToolChest, bool canSelectLayer)
        {
            // Array order is display order, so the line label sits directly above the three line
            // controls it names.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(ink, "IsEditable", null, new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument, ink), FlyoutImageType.Ink, "Subject", "Layer", "Items",
                    canAddToToolChest, canSelectLayer, !(activeDocument is IStudioSessionDocumentModel), true),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrLineColon", "IsEditable", ink),
                new ColorPickerDynamicPropertiesToolbarComponent(ink, "LineColor", "IsEditable", CoreLoc.Translated.StrLineColor, ink, transactionManager),
                new OpacityDynamicPropertiesToolbarComponent(ink, "LineOpacity", "IsEditable", CoreLoc.Translated.StrLineOpacity, transactionManager),
                new LineThicknessDynamicProperitesToolbarComponent(ink, "LineWeight", "IsEditable", CoreLoc.Translated.StrLineWeight, transactionManager)
            };
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// Not assigned by this class, so it reads null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
