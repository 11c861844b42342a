using Mirilix.Types.Core.Interfaces;
using System;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
/// Equality is defined on the pattern model itself, so patterns can be compared when a selection
/// holds several values.
/// </summary>
public interface IHatchPatternModel : IEquatable<IHatchPatternModel>
{
    /// <summary>
    ///     Gets the pattern name.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     Gets the hatch pattern data.
    /// </summary>
    IHatchPattern Data { get; }
}
