using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has an associated line style.
/// </summary>
public interface ILineStyleable : IBaseModel
{
    /// <summary>
    ///     Gets or sets the line style.
    /// </summary>
    ILineStyleModel LineStyle { get; set; }

    /// <summary>
    ///     Gets the line style options.
    /// </summary>
    ILineStyleOptions LineStyleOptions { get; }

    /// <summary>
    ///     Gets a value indicating whether the <see cref="ILineStyleable" /> supports a certain <paramref name="pLineStyle" />.
    /// </summary>
    /// <param name="pLineStyle">A line style to check.</param>
    /// <returns>A value indicating whether the <paramref name="pLineStyle" /> is supported.</returns>
    bool SupportsLineStyle(ILineStyle pLineStyle);
}
