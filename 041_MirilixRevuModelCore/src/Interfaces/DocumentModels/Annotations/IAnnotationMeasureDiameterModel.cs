namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a diameter measurement.
/// </summary>
public interface IAnnotationMeasureDiameterModel : IAnnotationCircleModel, Definitions.ICaptionable, Units.ILengthMeasurable
{
}
