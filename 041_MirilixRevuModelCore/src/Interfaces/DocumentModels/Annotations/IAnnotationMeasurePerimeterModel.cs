namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a perimeter measurement.
/// </summary>
public interface IAnnotationMeasurePerimeterModel : IAnnotationPolylineModel, Definitions.ICaptionable, Units.ILengthMeasurable
{
}
