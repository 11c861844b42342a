using Mirilix.Types.Core.Interfaces;
using System;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing a line style.
/// </summary>
public interface ILineStyleModel : IEquatable<ILineStyleModel>
{
    /// <summary>
    ///     Gets the line style name.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     Gets the line style description.
    /// </summary>
    string Description { get; }

    /// <summary>
    ///     Gets the line style data.
    /// </summary>
    ILineStyle Data { get; }
}
