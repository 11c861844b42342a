namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a radius measurement.
/// </summary>
public interface IAnnotationMeasureRadiusModel : IAnnotationPolygonModel, Definitions.ICaptionable, Units.ILengthMeasurable
{
}
