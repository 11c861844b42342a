using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a rectangle annotation.
/// </summary>
public interface IAnnotationSquareModel : IAnnotationRectBaseModel, ILineStyleable, ILineColorable, ILineOpacitable,
    ILineWeightable, IFillColorable, IFillOpacitable, IHatchPatternable, IHighlightable
{
}
