namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

/// <summary>
///     Interface representing a single layer in a layer tree. This is equivalent to an annotation layer in PDF.
/// </summary>
public interface ILayerTreeNode : ILayerTreeNodeBase
{
    /// <summary>
    ///     Gets underlying PDF layer.
    /// </summary>
    ILayerModel Layer { get; }
}
