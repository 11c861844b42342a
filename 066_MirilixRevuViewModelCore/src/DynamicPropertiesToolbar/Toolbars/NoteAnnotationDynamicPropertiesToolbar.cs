/*
 * Assembles the property toolbar for a note annotation as a fixed sequence of five components: a
 * subject and layer flyout, a colour picker, an opacity control, a text label and a note icon
 * selector. Two constructors build the same sequence, one bound to a single note model and one to
 * a multi-select note view model. Each component receives the bound object plus property names as
 * strings, produced with nameof. One name is the property the component reads and writes, and the
 * other is the IsEditable property that gates editing.
 */
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Layers;
using CoreLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Exposes its components through the IDynamicPropertiesToolbar members; the sequence is fixed
    /// at construction and nothing in this class changes it afterwards.
    /// </summary>
    public class NoteAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Binds every component to the single note; only the colour picker and the opacity control
        /// are handed the given transaction manager, and the other three are constructed without
        /// one.
        /// </summary>
        public NoteAnnotationDynamicPropertiesToolbar(IAnnotationNoteModel note, IDocumentModel activeDocument, ITransactionManager transactionManager,
            bool canAddToToolChest, bool canSelectLayer)
        {
            // The layer flyout's third-from-last argument is true only when the active document is
            // not an IStudioSessionDocumentModel. The colour picker takes the note twice, once as
            // binding source and once as a later argument. The label component is given the name
            // StrIconColon and the CoreLoc.Translated object rather than the text itself.
            this.Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(note, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                CoreLoc.Translated.StrNote,
                new LayersDataSource(activeDocument),
                new CreateNewLayerDialogViewModel(activeDocument, note),
                SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Note,
                nameof(IAnnotationMarkupModel.Subject), nameof(ILayerable.Layer), nameof(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.Items),
                canAddToToolChest,
                canSelectLayer,
                (!(activeDocument is IStudioSessionDocumentModel)),
                true),
                new ColorPickerDynamicPropertiesToolbarComponent(note, nameof(IAnnotationNoteModel.Color), nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                CoreLoc.Translated.StrBlendModeColor,
                note, transactionManager, false,
                Model.Core.Enums.ColorSourceEnum.None),
                new OpacityDynamicPropertiesToolbarComponent(note, nameof(IOpacitable.Opacity),nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                 CoreLoc.Translated.StrOpacity,transactionManager),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated,
                nameof(CoreLoc.Translated.StrIconColon), nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                note),
                new NoteIconDynamicPropertiesToolbarComponent(note, nameof(IAnnotationNoteModel.Icon),
                nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable))
            };
        }

        /// <summary>
        /// Matches the single-note constructor argument for argument, with the multi-select view
        /// model as the source, so a change to one component list needs the same change in the
        /// other.
        /// </summary>
        public NoteAnnotationDynamicPropertiesToolbar(NoteMultiSelectViewModel noteVM, IDocumentModel activeDocument, ITransactionManager transactionManager,
            bool canAddToToolChest, bool canSelectLayer)
        {
            // Same five components in the same order as the single-note list, so both selection
            // modes produce identical sequences.
            this.Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(noteVM, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                CoreLoc.Translated.StrNote,
                new LayersDataSource(activeDocument),
                new CreateNewLayerDialogViewModel(activeDocument, noteVM),
                SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Note,
                nameof(IAnnotationMarkupModel.Subject), nameof(ILayerable.Layer), nameof(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.Items),
                canAddToToolChest,
                canSelectLayer,
                (!(activeDocument is IStudioSessionDocumentModel)),
                true),
                new ColorPickerDynamicPropertiesToolbarComponent(noteVM, nameof(IAnnotationNoteModel.Color), nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                CoreLoc.Translated.StrBlendModeColor,
                noteVM, transactionManager, false,
                Model.Core.Enums.ColorSourceEnum.None),
                new OpacityDynamicPropertiesToolbarComponent(noteVM, nameof(IOpacitable.Opacity),nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                 CoreLoc.Translated.StrOpacity,transactionManager),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated,
                nameof(CoreLoc.Translated.StrIconColon), nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                noteVM),
                new NoteIconDynamicPropertiesToolbarComponent(noteVM, nameof(IAnnotationNoteModel.Icon),
                nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable))
            };
        }

        /// <summary>
        /// Returns the array built by whichever constructor ran, in the order listed there.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// Neither constructor assigns this, so it is null on every instance.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
