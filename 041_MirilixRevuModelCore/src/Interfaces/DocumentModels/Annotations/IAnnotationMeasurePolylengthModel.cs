namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a polylength measurement.
/// </summary>
public interface IAnnotationMeasurePolylengthModel : IAnnotationMeasurePerimeterModel, Definitions.ICaptionable, Units.ILengthMeasurable
{
}
