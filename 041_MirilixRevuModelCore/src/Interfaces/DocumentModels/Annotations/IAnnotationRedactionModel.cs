namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a redaction annotation.
/// </summary>
public interface IAnnotationRedactionModel : IAnnotationMarkupModel
{
}
