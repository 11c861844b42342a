using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has fill color.
/// </summary>
public interface IFillColorable : IBaseModel
{
    /// <summary>
    ///     Gets or sets the fill color.
    /// </summary>
    BBColor FillColor { get; set; }
}
