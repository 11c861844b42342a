/*
 * Toolbar component for picking the icon of a note annotation. It binds to the given path and edit
 * path, and always uses the localized icon string as its tooltip. It offers a fixed set of icon
 * choices.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Enums.Annotations;


namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

public class NoteIconDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
{
    public NoteIconDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath) :
        base(sourceObject, bindingPath, canEditPath, CoreLoc.Translated.StrIcon)
    {
    }

    /// <summary>
    /// Fifteen icon values kept in this order. Each instance builds its own list, and because the
    /// list is mutable, any change made to it affects only that instance's choices.
    /// </summary>
    public List<NoteIconEnum> Items { get; } =
        new List<NoteIconEnum>
        {
            NoteIconEnum.Comment,
            NoteIconEnum.Check,
            NoteIconEnum.CheckMark,
            NoteIconEnum.Checked,
            NoteIconEnum.Circle,
            NoteIconEnum.Cross,
            NoteIconEnum.CrossHairs,
            NoteIconEnum.Expansion,
            NoteIconEnum.Help,
            NoteIconEnum.Insert,
            NoteIconEnum.Key,
            NoteIconEnum.NewParagraph,
            NoteIconEnum.Note,
            NoteIconEnum.Paragraph,
            NoteIconEnum.RightArrow,
        };
}
