using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing cloud line style options.
/// </summary>
/// <seealso cref="ILineStyleOptions" />
public interface ICloudLineStyleOptions : ILineStyleOptions
{
    /// <summary>
    ///     Gets or sets the cloud size.
    /// </summary>
    float CloudSize { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this <see cref="ICloudLineStyleOptions" /> is inverted.
    /// </summary>
    bool Inverted { get; set; }
}
