using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

/// <summary>
///     Interface representing base layer tree node.
/// </summary>
public interface ILayerTreeNodeBase : IBaseModel, IKeyed, IDisposable
{
    /// <summary>
    ///     Gets underlying layer tree title.
    /// </summary>
    string Title { get; }

    /// <summary>
    ///     Gets collection of child layer nodes.
    /// </summary>
    IReadOnlyList<ILayerTreeNodeBase> Children { get; }
}
