using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a highlight annotation.
/// </summary>
public interface IAnnotationHighlightModel : IAnnotationMarkupModel, ILineColorable, ILineOpacitable
{
}
