using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has a layer.
/// </summary>
public interface ILayerable : IBaseModel
{
    /// <summary>
    ///     Gets or sets the layer the annotation belongs to.
    /// </summary>
    ILayerModel Layer { get; set; }
}
