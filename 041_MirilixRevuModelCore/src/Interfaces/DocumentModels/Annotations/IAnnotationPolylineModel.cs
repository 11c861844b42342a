using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a polyline annotation.
/// </summary>
public interface IAnnotationPolylineModel : IAnnotationPolyBaseModel, ILineStyleable
{
}
