namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Base interface for those who can have a certain opacity.
/// </summary>
public interface IOpacitable : IBaseModel
{
    /// <summary>
    ///     Opacity of the markup [0.0f, 1.0f].
    /// </summary>
    float Opacity { get; set; }
}
