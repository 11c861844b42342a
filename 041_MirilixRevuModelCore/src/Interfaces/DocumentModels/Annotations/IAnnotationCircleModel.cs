using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing an ellipse annotation.
/// </summary>
public interface IAnnotationCircleModel : IAnnotationMarkupModel, ILineStyleable, ILineColorable, ILineOpacitable,
    ILineWeightable, IFillColorable, IFillOpacitable, IHatchPatternable, IHighlightable
{
}
