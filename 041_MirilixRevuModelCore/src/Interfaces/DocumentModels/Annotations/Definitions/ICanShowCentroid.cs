namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
/// Interface representing an annotation that can have its centroid shown.
/// </summary>
public interface ICanShowCentroid : IBaseModel
{
    /// <summary>
    /// Whether the shape's centroid is drawn on the page.
    /// </summary>
    bool ShowCentroid { get; set; }
}
