using System;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

/// <summary>
///     Interface representing a layer in a layer tree in PDF.
/// </summary>
public interface ILayerModel : IKeyed, IBaseModel, IDisposable
{
    /// <summary>
    ///     Gets the name of the layer.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     Gets a value indicating whether this is on.
    /// </summary>
    bool On { get; set; }

    /// <summary>
    ///     Gets a value indicating whether this is locked.
    /// </summary>
    bool Locked { get; }
}
