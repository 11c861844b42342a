namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a length measurement.
/// </summary>
public interface IAnnotationMeasureLengthModel : IAnnotationDimensionModel, Definitions.ICaptionable, Units.ILengthMeasurable
{
}
