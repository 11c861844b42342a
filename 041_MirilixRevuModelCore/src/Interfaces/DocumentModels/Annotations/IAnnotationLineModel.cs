using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a line annotation.
/// </summary>
public interface IAnnotationLineModel : IAnnotationMarkupModel, ILineStyleable
{
}
