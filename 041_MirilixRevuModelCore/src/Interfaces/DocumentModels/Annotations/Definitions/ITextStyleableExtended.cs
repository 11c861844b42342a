namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has the ability to show
///     <see cref="ITextStyleExtendedModel" />.
/// </summary>
public interface ITextStyleableExtended : ITextStyleable
{
    /// <summary>
    /// Adds margin, line height and alignments on top of TextStyle for annotations with text boxes.
    /// </summary>
    ITextStyleExtendedModel TextStyleExtended { get; }
}
