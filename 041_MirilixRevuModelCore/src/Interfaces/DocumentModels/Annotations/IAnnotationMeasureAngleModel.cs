using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing an angle measurement.
/// </summary>
public interface IAnnotationMeasureAngleModel : IAnnotationPolylineModel, ICaptionable
{
}
