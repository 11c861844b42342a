/*
 * Describes a cloud polygon annotation carrying line, hatch, fill and highlight settings.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a cloud polygon annotation.
/// </summary>
public interface IAnnotationCloudPlusPolygonModel : IAnnotationPolygonModel,
    ILayerable, ILineStyleable, IHatchPatternable, ILineColorable, IFillColorable, 
    IHighlightable
{
    /// <summary>
    /// Typed as the callout interface, whose own Partner is typed back as this polygon interface.
    /// </summary>
    IAnnotationCloudPlusCalloutModel Partner { get; }
}
