/*
 * Describes a free-text markup with a selectable shape plus text, line and fill styling.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

public interface IAnnotationFreeTextModel : IAnnotationMarkupModel, IAutoSizeTextable,
    ILayerable, ILineWeightable, ILineStyleable, ITextStyleableExtended, ILineColorable, ILineOpacitable, IFillColorable, IFillOpacitable
{
    FreeTextShapeEnu Shape { get; set; }
    /// <summary>
    /// Declared beside the inherited AutoSizeText flag, and no link between the two is stated here.
    /// </summary>
    void AutoSizeTextBox();
}
