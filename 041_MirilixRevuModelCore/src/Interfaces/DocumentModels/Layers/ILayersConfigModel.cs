using System;
using System.Collections.Specialized;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

/// <summary>
///     Represents a layers configuration.
/// </summary>
public interface ILayersConfigModel : IKeyed, IBaseModel, IDisposable
{
    /// <summary>
    ///     Occurs when the collection has changed.
    /// </summary>
    event NotifyCollectionChangedEventHandler CollectionChanged;
        
    /// <summary>
    ///     Gets the configuration name.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     Gets the root node of the layers tree.
    /// </summary>
    ILayerTreeNode LayersTree { get; }
}
