using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that can be measured.
/// </summary>
public interface IMeasurable : IAnnotationModel, IEditable, ILayerable
{
    /// <summary>
    /// Call after the annotation moves, so it takes the scale of the viewport it now lies in.
    /// </summary>
    void RecalcuateScaleBasedOffPosition();
    APrecision Precision { get; }
    IViewportModel Viewport { get; }
}
