/*
 * Extends a document model with its project source, name and id.
 */
namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IStudioProjectDocumentModel : IDocumentModel
	{
		IStudioProjectDocumentSource DocumentSource { get; }
		string ProjectName { get; }
		string ProjectId { get; }
	}
}
