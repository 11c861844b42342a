namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a snapshot annotation.
/// </summary>
public interface IAnnotationSnapshotModel : IAnnotationStampModel
{
}
