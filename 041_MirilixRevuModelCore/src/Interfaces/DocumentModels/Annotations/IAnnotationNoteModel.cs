/*
 * Describes a note markup with a color, an icon choice and opacity.
 */
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Enums.Annotations;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

public interface IAnnotationNoteModel : IAnnotationMarkupModel, ILayerable, IOpacitable
{
    BBColor Color { get; set; }
    /// <summary>
    /// Picks one value of NoteIconEnum to display.
    /// </summary>
    NoteIconEnum Icon { get; set; }
}
