using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Represents an annotation flag.
/// </summary>
public interface IAnnotationFlagModel : IAnnotationMarkupModel, ILayerable, ILineWeightable,
    ILineStyleable, ITextStyleableExtended, ILineColorable, ILineOpacitable, IFillColorable, IFillOpacitable
{
    /// <summary>
    ///     Gets or sets the container's flag direction.
    /// </summary>
    FlagDirectionEnu FlagDirection { get; set; }
}
